// Stands in for the application server's maintenance of query-condition catalogs, over the in-memory store.
using System.Linq;
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class AMCatalogService
    {
        /// <summary>
        /// The catalogs holding conditions of that kind (voucher, account summary, detail ledger).
        /// </summary>
        public IBusinessDataSetObject<AMCatalog> GetCatalogListByQueryType(QueryExpType queryType)
        {
            DataStore store = DataStore.Current;
            return DataStore.CopyList(store.AMCatalogs.Where(item => store.CatalogQueryType(item.catalogId) == (int)queryType));
        }

        /// <summary>
        /// A new catalog is added, a top-level one as holding conditions of that kind (the others
        /// take their parent's); an updated one is renamed.
        /// </summary>
        public void SaveCatalog(AMCatalog catalog, QueryExpType queryType)
        {
            DataStore store = DataStore.Current;
            AMCatalog stored = store.FindAMCatalog(catalog.catalogId);
            if (catalog.bod.state == BOState.New && stored == null)
            {
                store.AMCatalogs.Add(DataStore.Copy(catalog));
                if (string.IsNullOrWhiteSpace(catalog.levelCode))
                {
                    store.AMCatalogTypes.Add(new AMCatalogType { catalogId = catalog.catalogId, queryType = queryType });
                }
            }
            else if (catalog.bod.state == BOState.Update && stored != null)
            {
                stored.catalogName = catalog.catalogName;
            }
        }

        /// <summary>
        /// Deletes the catalog: "" when done, else why it was refused (it holds sub-catalogs or conditions).
        /// </summary>
        public string DeleteCatalog(string catalogId)
        {
            DataStore store = DataStore.Current;
            if (store.FindAMCatalog(catalogId) == null)
            {
                return "该分类已不存在。";
            }
            if (store.AMCatalogs.Any(item => item.levelCode == catalogId))
            {
                return "该分类下有下级分类。";
            }
            if (store.QueryExps.Any(item => item.catalogId == catalogId))
            {
                return "该分类下有查询条件。";
            }
            store.AMCatalogs.RemoveAll(item => item.catalogId == catalogId);
            store.AMCatalogTypes.RemoveAll(item => item.catalogId == catalogId);
            return string.Empty;
        }
    }
}
