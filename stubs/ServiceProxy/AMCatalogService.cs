// Stands in for the application server's query-condition catalog service, over the in-memory store.
using System.Linq;
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class AMCatalogService : IAMCatalogService
    {
        /// <summary>
        /// The catalogs holding conditions of that type, each with its parents.
        /// </summary>
        public IBusinessDataSetObject<AMCatalog> GetCatalogList(CatalogType catalogType)
        {
            DataStore store = DataStore.Current;
            int queryType = QueryTypeOf(catalogType);
            return DataStore.CopyList(store.AMCatalogs.Where(item => queryType != 0 && store.CatalogQueryType(item.catalogId) == queryType));
        }

        /// <summary>
        /// The kind of query a catalog type stands for: voucher queries (凭证查询) or account
        /// summaries (科目汇总查询); 0 for the other catalog types.
        /// </summary>
        internal static int QueryTypeOf(CatalogType catalogType)
        {
            switch (catalogType)
            {
                case CatalogType.QueryExp:
                case CatalogType.QueryExpQuery:
                case CatalogType.Query:
                    return (int)QueryExpType.VoucherExp;
                case CatalogType.QueryExpSubject:
                    return (int)QueryExpType.KMHZExp;
                default:
                    return 0;
            }
        }
    }
}
