// Stands in for the application server's reading of query conditions by kind of query, over the in-memory store.
using System.Linq;
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class QueryExpService
    {
        /// <summary>
        /// The conditions kept in catalogs of that kind (voucher, account summary, detail ledger).
        /// </summary>
        public IBusinessDataSetObject<QueryExp> GetQueryExpListByQueryType(QueryExpType queryType)
        {
            DataStore store = DataStore.Current;
            return DataStore.CopyList(Conditions(store).Where(item => store.CatalogQueryType(item.catalogId) == (int)queryType));
        }
    }
}
