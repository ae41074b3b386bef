// Stands in for the application server's tables of query conditions, query schemes, companies and data centres.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using PrileVex.AM.Models.External;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Project;
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;

namespace PrileVex.AM.ServiceProxy.Store
{
    internal partial class DataStore
    {
        public List<Company> Companies { get; set; } = new List<Company>();

        // the company code (data centre) each company belongs to
        public List<CompanyScope> CompanyScopes { get; set; } = new List<CompanyScope>();

        public List<DataCenter> DataCenters { get; set; } = new List<DataCenter>();

        public List<QueryScheme> QuerySchemes { get; set; } = new List<QueryScheme>();

        // condition name and result layout of each query scheme
        public List<QuerySchemeDetail> QuerySchemeDetails { get; set; } = new List<QuerySchemeDetail>();

        public List<SchemeCatalog> SchemeCatalogs { get; set; } = new List<SchemeCatalog>();

        public List<AMCatalog> AMCatalogs { get; set; } = new List<AMCatalog>();

        // the kind of query a catalog holds; a catalog without an entry takes its parent's
        public List<AMCatalogType> AMCatalogTypes { get; set; } = new List<AMCatalogType>();

        [JsonConverter(typeof(PopulatingConverter<List<QueryExp>>))]
        public List<QueryExp> QueryExps { get; set; } = new List<QueryExp>();

        public List<GLDXLXEntity> GLDXLXEntities { get; set; } = new List<GLDXLXEntity>();

        public QueryExp FindQueryExp(string queryExpId)
        {
            if (string.IsNullOrEmpty(queryExpId))
            {
                return null;
            }
            return QueryExps.FirstOrDefault(item => item.queryExpId == queryExpId);
        }

        public AMCatalog FindAMCatalog(string catalogId)
        {
            return AMCatalogs.FirstOrDefault(item => item.catalogId == catalogId);
        }

        public QueryScheme FindQueryScheme(string querySchemeId)
        {
            return QuerySchemes.FirstOrDefault(item => item.querySchemeId == querySchemeId);
        }

        public QuerySchemeDetail FindQuerySchemeDetail(string querySchemeId)
        {
            return QuerySchemeDetails.FirstOrDefault(item => item.querySchemeId == querySchemeId);
        }

        /// <summary>
        /// The kind of query (5 voucher, 6 account summary, 7 detail ledger) the catalog holds, or 0.
        /// </summary>
        public int CatalogQueryType(string catalogId)
        {
            HashSet<string> seen = new HashSet<string>();
            while (!string.IsNullOrWhiteSpace(catalogId) && seen.Add(catalogId))
            {
                AMCatalogType type = AMCatalogTypes.FirstOrDefault(item => item.catalogId == catalogId);
                if (type != null)
                {
                    return (int)type.queryType;
                }
                AMCatalog catalog = FindAMCatalog(catalogId);
                catalogId = catalog == null ? null : catalog.levelCode;
            }
            return 0;
        }

        /// <summary>
        /// The expressions that use the condition: directly, or through the list-check query
        /// they carry as one of its two lists.
        /// </summary>
        public IEnumerable<Expression> ExpressionsUsingQueryExp(string queryExpId)
        {
            foreach (Expression expression in AllExpressions())
            {
                if (expression.queryExpId == queryExpId)
                {
                    yield return expression;
                    continue;
                }
                QueryExp listCheck = FindQueryExp(expression.queryExpId) ?? expression.queryOfExp;
                if (listCheck != null && listCheck.listCheckQueryExp != null && ListUses(listCheck.listCheckQueryExp.conditionSelect, queryExpId))
                {
                    yield return expression;
                }
            }
        }

        private static bool ListUses(ListCheckConditionSelect select, string queryExpId)
        {
            if (select == null)
            {
                return false;
            }
            return (IsQueryExpList(select.listTypeBase) && select.queryExpIdBase == queryExpId)
                || (IsQueryExpList(select.listTypeOther) && select.queryExpIdOther == queryExpId);
        }

        private static bool IsQueryExpList(int listType)
        {
            return listType == (int)QueryExpType.VoucherExp || listType == (int)QueryExpType.KMHZExp || listType == (int)QueryExpType.MXZQueryExp;
        }
    }

    internal class CompanyScope
    {
        public string companyId { get; set; }

        public string compId { get; set; }
    }

    internal class QuerySchemeDetail
    {
        public string querySchemeId { get; set; }

        public string conditionName { get; set; }

        // <field name caption dataType/> elements
        public string layoutXml { get; set; }
    }

    internal class AMCatalogType
    {
        public string catalogId { get; set; }

        public QueryExpType queryType { get; set; }
    }

    /// <summary>
    /// Reads into the lists the business objects already hold (their lists have no setter).
    /// </summary>
    internal class PopulatingConverter<T> : JsonConverter<T>
    {
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            JsonSerializerOptions populating = new JsonSerializerOptions(options) { PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate };
            return JsonSerializer.Deserialize<T>(ref reader, populating);
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, value, options);
        }
    }
}
