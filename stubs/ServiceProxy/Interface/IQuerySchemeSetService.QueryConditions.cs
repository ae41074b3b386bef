// Stands in for the application server's listing of query schemes and their catalogs.
using PrileVex.AM.Models.Project;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IQuerySchemeSetService
    {
        IBusinessDataSetObject<SchemeCatalog> GetSchemeCatalogList();

        IBusinessDataSetObject<QueryScheme> GetQuerySchemeList();
    }
}
