// Stands in for the application server's indicator (指标) list read by the indicator picker.
using PrileVex.AM.Models.External;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IExternalService
    {
        IBusinessDataSetObject<RatioFetch> GetRatioList();
    }
}
