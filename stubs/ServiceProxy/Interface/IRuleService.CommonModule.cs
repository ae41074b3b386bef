// Stands in for the application server's rule-catalog maintenance and audit-basis reads used by the common dialogs.
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IRuleService
    {
        #region 规则分类维护

        IBusinessDataSetObject<TreeNodeInfo> GetRuleCatalogTree();

        string SaveRuleCatalog(RuleCatalog catalog, string parentId);

        string DeleteRuleCatalog(string catalogId);

        #endregion

        #region 稽核依据

        AuditGistInfo GetAuditGistInfo(string gistId, long auditGistLobId);

        AuditGistInfo GetAuditGistInfo(string serverUrl, string gistId, long auditGistLobId);

        #endregion
    }
}
