// Stands in for the application server's indicator (指标) list read by the indicator picker.
using PrileVex.AM.Models.External;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class ExternalService
    {
        /// <summary>
        /// 每个指标一项：fetchId 为指标编号，chnExp 为指标名称；单位和年月由取数时补上
        /// </summary>
        public IBusinessDataSetObject<RatioFetch> GetRatioList()
        {
            BusinessDataSetObject<RatioFetch> list = new BusinessDataSetObject<RatioFetch>();
            foreach (RatioRow row in DataStore.Current.Ratios)
            {
                RatioFetch ratio = new RatioFetch();
                ratio.fetchId = row.ratioId;
                ratio.chnExp = row.ratioName;
                list.list.Add(ratio);
            }
            return list;
        }
    }
}
