// Stands in for the application server's listing of query schemes and their catalogs, over the in-memory store.
using PrileVex.AM.Models.Project;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class QuerySchemeSetService
    {
        public IBusinessDataSetObject<SchemeCatalog> GetSchemeCatalogList()
        {
            return DataStore.CopyList(DataStore.Current.SchemeCatalogs);
        }

        public IBusinessDataSetObject<QueryScheme> GetQuerySchemeList()
        {
            return DataStore.CopyList(DataStore.Current.QuerySchemes);
        }
    }
}
