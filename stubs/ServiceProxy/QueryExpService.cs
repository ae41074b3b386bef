// Stands in for the application server's query-condition service, over the in-memory store.
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Common.Guid;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class QueryExpService : IQueryExpService
    {
        /// <summary>
        /// The list-check query of the expression; an empty one when the expression has none.
        /// </summary>
        public QueryExp GetQueryExpByExpId(string expId)
        {
            DataStore store = DataStore.Current;
            Expression expression = store.AllExpressions().FirstOrDefault(item => item.expId == expId);
            QueryExp queryExp = null;
            if (expression != null)
            {
                queryExp = store.FindQueryExp(expression.queryExpId) ?? expression.queryOfExp;
            }
            return queryExp == null ? new QueryExp() : DataStore.Copy(queryExp);
        }

        /// <summary>
        /// The condition, or null when it does not exist.
        /// </summary>
        public QueryExp GetQueryExpById(string queryExpId)
        {
            return DataStore.Copy(DataStore.Current.FindQueryExp(queryExpId));
        }

        /// <summary>
        /// The condition's name after the names of its catalogs, top first: "凭证查询条件/资金类/大额现金支出".
        /// </summary>
        public string GetQueryExpFullName(string queryExpId)
        {
            DataStore store = DataStore.Current;
            QueryExp queryExp = store.FindQueryExp(queryExpId);
            if (queryExp == null)
            {
                return string.Empty;
            }
            List<string> names = new List<string> { queryExp.queryExpName };
            HashSet<string> seen = new HashSet<string>();
            AMCatalog catalog = store.FindAMCatalog(queryExp.catalogId);
            while (catalog != null && seen.Add(catalog.catalogId))
            {
                names.Insert(0, catalog.catalogName);
                catalog = string.IsNullOrWhiteSpace(catalog.levelCode) ? null : store.FindAMCatalog(catalog.levelCode);
            }
            return string.Join("/", names);
        }

        public IBusinessDataSetObject<QueryExp> GetQueryExpList()
        {
            return DataStore.CopyList(Conditions(DataStore.Current));
        }

        public IBusinessDataSetObject<QueryExp> GetQueryExpList(CatalogType catalogType)
        {
            DataStore store = DataStore.Current;
            int queryType = AMCatalogService.QueryTypeOf(catalogType);
            return DataStore.CopyList(Conditions(store).Where(item => queryType != 0 && store.CatalogQueryType(item.catalogId) == queryType));
        }

        /// <summary>
        /// All conditions without their condition text, which GetExpByExpIdOrExpLobId reads when needed.
        /// </summary>
        public IBusinessDataSetObject<QueryExp> GetQueryExpListWithoutQueryExp()
        {
            return WithoutText(DataStore.CopyList(Conditions(DataStore.Current)));
        }

        public IBusinessDataSetObject<QueryExp> GetQueryExpListByCatalogId(string catalogId)
        {
            return DataStore.CopyList(Conditions(DataStore.Current).Where(item => item.catalogId == catalogId));
        }

        public IBusinessDataSetObject<QueryExp> GetQueryExpListByCatalogIdWithoutQueryExp(string catalogId)
        {
            return WithoutText(DataStore.CopyList(Conditions(DataStore.Current).Where(item => item.catalogId == catalogId)));
        }

        /// <summary>
        /// The condition text, found by id or else by the id of the stored text; "" when neither is found.
        /// </summary>
        public string GetExpByExpIdOrExpLobId(string queryExpId, long queryExpLobId)
        {
            DataStore store = DataStore.Current;
            QueryExp queryExp = store.FindQueryExp(queryExpId);
            if (queryExp == null && queryExpLobId != 0)
            {
                queryExp = store.QueryExps.FirstOrDefault(item => item.queryExpLobId == queryExpLobId);
            }
            return queryExp == null ? string.Empty : queryExp.queryExp ?? string.Empty;
        }

        /// <summary>
        /// Deletes the condition; false, and nothing deleted, when an expression uses it.
        /// </summary>
        public bool DeleteQueryExp(string queryExpId)
        {
            DataStore store = DataStore.Current;
            if (store.ExpressionsUsingQueryExp(queryExpId).Any())
            {
                return false;
            }
            store.QueryExps.RemoveAll(item => item.queryExpId == queryExpId);
            return true;
        }

        /// <summary>
        /// Whether an expression that uses the condition has been issued.
        /// </summary>
        public bool IsAlreadyDownQueryExp(string queryExpId)
        {
            return DataStore.Current.ExpressionsUsingQueryExp(queryExpId).Any(item => item.isAlreadyDown);
        }

        /// <summary>
        /// Whether an expression uses the condition.
        /// </summary>
        public bool IsSitedQueryExp(string queryExpId)
        {
            return DataStore.Current.ExpressionsUsingQueryExp(queryExpId).Any();
        }

        /// <summary>
        /// Inserts or replaces the condition by its id, giving it an id when it has none.
        /// </summary>
        public void SaveQueryExp(QueryExp queryExp)
        {
            DataStore store = DataStore.Current;
            int index = string.IsNullOrEmpty(queryExp.queryExpId) ? -1 : store.QueryExps.FindIndex(item => item.queryExpId == queryExp.queryExpId);
            if (queryExp.bod.state == BOState.Delete)
            {
                if (index >= 0)
                {
                    store.QueryExps.RemoveAt(index);
                }
                return;
            }
            QueryExp stored = DataStore.Copy(queryExp);
            if (string.IsNullOrEmpty(stored.queryExpId))
            {
                stored.queryExpId = GuidMaker.NewGuid();
            }
            if (stored.queryExpLobId == 0 && !string.IsNullOrEmpty(stored.queryExp))
            {
                stored.queryExpLobId = store.QueryExps.Count == 0 ? 1 : store.QueryExps.Max(item => item.queryExpLobId) + 1;
            }
            if (index >= 0)
            {
                store.QueryExps[index] = stored;
            }
            else
            {
                store.QueryExps.Add(stored);
            }
        }

        public IBusinessDataSetObject<GLDXLXEntity> GetGldxlxList()
        {
            return DataStore.CopyList(DataStore.Current.GLDXLXEntities);
        }

        /// <summary>
        /// True when no other condition of the same kind and unit has the name.
        /// </summary>
        public bool CheckUnique(QueryExp queryExp, CatalogType catalogType)
        {
            DataStore store = DataStore.Current;
            string name = (queryExp.queryExpName ?? string.Empty).Trim();
            int queryType = store.CatalogQueryType(queryExp.catalogId);
            if (queryType == 0)
            {
                queryType = AMCatalogService.QueryTypeOf(catalogType);
            }
            return !Conditions(store).Any(item => item.queryExpId != queryExp.queryExpId
                && item.xtdwId == queryExp.xtdwId
                && (item.queryExpName ?? string.Empty).Trim() == name
                && store.CatalogQueryType(item.catalogId) == queryType);
        }

        // the conditions kept in catalogs; the list-check queries of expressions have no catalog
        private static IEnumerable<QueryExp> Conditions(DataStore store)
        {
            return store.QueryExps.Where(item => !string.IsNullOrEmpty(item.catalogId));
        }

        private static BusinessDataSetObject<QueryExp> WithoutText(BusinessDataSetObject<QueryExp> list)
        {
            foreach (QueryExp item in list.list)
            {
                item.queryExp = null;
            }
            return list;
        }
    }
}
