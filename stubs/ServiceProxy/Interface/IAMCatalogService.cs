// Stands in for the application server's query-condition catalog service contract.
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IAMCatalogService
    {
        IBusinessDataSetObject<AMCatalog> GetCatalogList(CatalogType catalogType);
    }
}
