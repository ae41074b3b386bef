// Stands in for the application server's company service, over the in-memory store.
using System.Linq;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class MiscService : IMiscService
    {
        /// <summary>
        /// 1 when the company exists, else 0.
        /// </summary>
        public int IsExistCompany(string companyId)
        {
            return DataStore.Current.Companies.Any(item => item.companyId == companyId) ? 1 : 0;
        }

        /// <summary>
        /// The companies of the signed-in company code.
        /// </summary>
        public IBusinessDataSetObject<Company> GetCompanyListByCompanyCode()
        {
            DataStore store = DataStore.Current;
            string compId = SystemContextProxy.Instance.CompId;
            return DataStore.CopyList(store.Companies.Where(company => store.CompanyScopes.Any(scope => scope.companyId == company.companyId && scope.compId == compId)));
        }
    }
}
