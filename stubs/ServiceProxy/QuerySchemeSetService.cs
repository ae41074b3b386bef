// Stands in for the application server's query-scheme service, over the in-memory store.
using System.Linq;
using System.Text.RegularExpressions;
using PrileVex.AM.Models.Project;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.ServiceProxy
{
    public partial class QuerySchemeSetService : IQuerySchemeSetService
    {
        private static readonly Regex refSuffix = new Regex(@"\(引用(\d+)\)");

        /// <summary>
        /// The scheme catalog of that name, or one with no id when there is none.
        /// </summary>
        public SchemeCatalog GetSchemeCatalogByName(string name)
        {
            SchemeCatalog catalog = DataStore.Current.SchemeCatalogs.FirstOrDefault(item => item.catalogName == name);
            return catalog == null ? new SchemeCatalog() : DataStore.Copy(catalog);
        }

        public bool IsExistQueryScheme(string querySchemeId)
        {
            return DataStore.Current.FindQueryScheme(querySchemeId) != null;
        }

        /// <summary>
        /// The next n for a "(引用n)" scheme name: one more than the largest in use.
        /// </summary>
        public int GetMaxSchemeValue()
        {
            int max = 0;
            foreach (QueryScheme scheme in DataStore.Current.QuerySchemes)
            {
                foreach (Match match in refSuffix.Matches(scheme.schemeName ?? string.Empty))
                {
                    int value;
                    if (int.TryParse(match.Groups[1].Value, out value) && value > max)
                    {
                        max = value;
                    }
                }
            }
            return max + 1;
        }

        /// <summary>
        /// Inserts or replaces the scheme by its id; a deleted one is removed.
        /// </summary>
        public void SaveQueryScheme(QueryScheme queryScheme)
        {
            DataStore store = DataStore.Current;
            int index = store.QuerySchemes.FindIndex(item => item.querySchemeId == queryScheme.querySchemeId);
            if (queryScheme.bod.state == BOState.Delete)
            {
                if (index >= 0)
                {
                    store.QuerySchemes.RemoveAt(index);
                }
                return;
            }
            QueryScheme stored = DataStore.Copy(queryScheme);
            if (index >= 0)
            {
                store.QuerySchemes[index] = stored;
            }
            else
            {
                store.QuerySchemes.Add(stored);
            }
        }

        /// <summary>
        /// The scheme on the data centre at that address, or null.
        /// </summary>
        public QueryScheme GetQuerySchemeById(string serverUrl, string querySchemeId)
        {
            return DataStore.Copy(DataStore.Get(serverUrl).FindQueryScheme(querySchemeId));
        }

        /// <summary>
        /// The name of the scheme's condition, else the scheme name; "" when there is no such scheme.
        /// </summary>
        public string GetConditonName(string querySchemeId)
        {
            DataStore store = DataStore.Current;
            QueryScheme scheme = store.FindQueryScheme(querySchemeId);
            if (scheme == null)
            {
                return string.Empty;
            }
            QuerySchemeDetail detail = store.FindQuerySchemeDetail(querySchemeId);
            if (detail != null && !string.IsNullOrEmpty(detail.conditionName))
            {
                return detail.conditionName;
            }
            return scheme.schemeName ?? string.Empty;
        }

        /// <summary>
        /// The scheme's result columns as &lt;field name caption dataType/&gt; elements; "" when unknown.
        /// </summary>
        public string GetQueryLayoutXMLBySchemeID(string schemeId)
        {
            QuerySchemeDetail detail = DataStore.Current.FindQuerySchemeDetail(schemeId);
            return detail == null ? string.Empty : detail.layoutXml ?? string.Empty;
        }
    }
}
