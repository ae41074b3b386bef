// Stands in for the application server's rule-catalog maintenance and audit-basis reads used by the common dialogs.
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class RuleService
    {
        #region 规则分类维护

        /// <summary>
        /// 规则分类树：顶级分类的节点，下级分类在 childNodeList 中，不带规则
        /// </summary>
        public IBusinessDataSetObject<TreeNodeInfo> GetRuleCatalogTree()
        {
            DataStore store = Store;
            BusinessDataSetObject<TreeNodeInfo> list = new BusinessDataSetObject<TreeNodeInfo>();
            HashSet<string> done = new HashSet<string>();
            foreach (RuleCatalogRow row in store.TopRuleCatalogs())
            {
                list.list.Add(CatalogOnlyNode(store, row, null, done));
            }
            return list;
        }

        /// <summary>
        /// 新增（库中没有该 id 时，放在 parentId 下，空为顶级）或改名；成功返回空串，否则返回原因
        /// </summary>
        public string SaveRuleCatalog(RuleCatalog catalog, string parentId)
        {
            DataStore store = Store;
            string name = (catalog.catalogName ?? string.Empty).Trim();
            if (name.Length == 0)
            {
                return "分类名称不能为空。";
            }
            RuleCatalogRow row = store.FindRuleCatalog(catalog.catalogId);
            string siblingOf = row == null ? parentId : row.parentId;
            if (store.RuleCatalogs.Any(c => c.catalogId != catalog.catalogId && SameParent(c.parentId, siblingOf) && SameText(c.catalogName, name)))
            {
                return string.Format("同级已有名为“{0}”的分类。", name);
            }
            if (row != null)
            {
                row.catalogName = name;
                Saved();
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(parentId))
            {
                RuleCatalogRow parent = store.FindRuleCatalog(parentId);
                if (parent == null)
                {
                    return "上级分类已不存在。";
                }
                if (store.RulesOfCatalog(parentId).Any())
                {
                    return string.Format("分类“{0}”下已有规则，不能新增下级分类。", parent.catalogName);
                }
            }
            row = new RuleCatalogRow();
            row.catalogId = catalog.catalogId;
            row.catalogName = name;
            row.parentId = string.IsNullOrEmpty(parentId) ? null : parentId;
            row.compId = SystemContextProxy.Instance.CompId;
            row.dataCenter = SystemContextProxy.Instance.CompId;
            row.isShare = SystemContextProxy.Instance.IsFirstDataCenter;
            store.RuleCatalogs.Add(row);
            Saved();
            return string.Empty;
        }

        /// <summary>
        /// 删除空分类；分类下有下级分类或规则时不删，返回原因
        /// </summary>
        public string DeleteRuleCatalog(string catalogId)
        {
            DataStore store = Store;
            RuleCatalogRow row = store.FindRuleCatalog(catalogId);
            if (row == null)
            {
                return string.Empty;
            }
            if (store.ChildRuleCatalogs(catalogId).Any())
            {
                return string.Format("分类“{0}”下有下级分类，不能删除。", row.catalogName);
            }
            if (store.RulesOfCatalog(catalogId).Any())
            {
                return string.Format("分类“{0}”下有规则，不能删除。", row.catalogName);
            }
            store.RuleCatalogs.Remove(row);
            Saved();
            return string.Empty;
        }

        #endregion

        #region 稽核依据

        public AuditGistInfo GetAuditGistInfo(string gistId, long auditGistLobId)
        {
            return ReadAuditGist(Store, gistId, auditGistLobId);
        }

        public AuditGistInfo GetAuditGistInfo(string serverUrl, string gistId, long auditGistLobId)
        {
            return ReadAuditGist(DataStore.Get(serverUrl), gistId, auditGistLobId);
        }

        #endregion

        // 按 id 取稽核依据；给了文本号（非 0）时须与所存的一致
        private static AuditGistInfo ReadAuditGist(DataStore store, string gistId, long auditGistLobId)
        {
            if (string.IsNullOrEmpty(gistId))
            {
                return null;
            }
            return DataStore.Copy(store.AuditGistInfos.FirstOrDefault(g => g.gistId == gistId && (auditGistLobId == 0 || g.auditGistLobId == auditGistLobId)));
        }

        private static TreeNodeInfo CatalogOnlyNode(DataStore store, RuleCatalogRow row, TreeNodeInfo parent, HashSet<string> done)
        {
            done.Add(row.catalogId);
            TreeNodeInfo node = TreeHelper.MakeTreeNodeInfo(store.ReadRuleCatalog(row));
            node.Parent = parent;
            node.isShare = row.isShare;
            foreach (RuleCatalogRow child in store.ChildRuleCatalogs(row.catalogId))
            {
                if (!done.Contains(child.catalogId))
                {
                    node.childNodeList.list.Add(CatalogOnlyNode(store, child, node, done));
                }
            }
            return node;
        }

        private static bool SameParent(string a, string b)
        {
            return (a ?? string.Empty) == (b ?? string.Empty);
        }
    }
}
