// Stands in for the application server's maintenance of query-condition catalogs, by kind of query.
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IAMCatalogService
    {
        IBusinessDataSetObject<AMCatalog> GetCatalogListByQueryType(QueryExpType queryType);

        void SaveCatalog(AMCatalog catalog, QueryExpType queryType);

        string DeleteCatalog(string catalogId);
    }
}
