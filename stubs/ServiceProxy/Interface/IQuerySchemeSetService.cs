// Stands in for the application server's query-scheme service contract.
using PrileVex.AM.Models.Project;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IQuerySchemeSetService
    {
        SchemeCatalog GetSchemeCatalogByName(string name);

        bool IsExistQueryScheme(string querySchemeId);

        int GetMaxSchemeValue();

        void SaveQueryScheme(QueryScheme queryScheme);

        QueryScheme GetQuerySchemeById(string serverUrl, string querySchemeId);

        string GetConditonName(string querySchemeId);

        string GetQueryLayoutXMLBySchemeID(string schemeId);
    }
}
