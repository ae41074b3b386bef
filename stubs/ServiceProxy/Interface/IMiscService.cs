// Stands in for the application server's company service contract.
using PrileVex.AM.Models.Misc;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IMiscService
    {
        int IsExistCompany(string companyId);

        IBusinessDataSetObject<Company> GetCompanyListByCompanyCode();
    }
}
