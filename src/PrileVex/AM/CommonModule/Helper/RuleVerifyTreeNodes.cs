/*
 * Works out the verify tree's structure from flat lists. Catalogs carry no parent id, so the
 * constructor fetches the full catalog tree from RuleService, records each node's parent by id,
 * and maps each supplied catalog to that parent. TopCatalogs and Children then filter the supplied
 * lists using those parents, catalogId and ruleId.
 */
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.RIA.Base.BO.Generic;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.CommonModule.Helper
{
    /// <summary>
    /// 稽核方法树的节点，只取给出的分类、规则和稽核方法：分类挂在上级分类下（上级不在其中的为顶级），
    /// 规则挂在所属分类下，稽核方法挂在所属规则下；所属不在其中的规则和稽核方法不出现
    /// </summary>
    internal class RuleVerifyTreeNodes
    {
        private readonly List<RuleCatalog> catalogs;
        private readonly List<Rule> rules;
        private readonly List<RuleVerify> ruleVerifies;
        /// <summary>
        /// Keyed by catalog object, so lookups in TopCatalogs and Children rely on the same
        /// instances held in catalogs.
        /// </summary>
        private readonly Dictionary<RuleCatalog, string> parentIds = new Dictionary<RuleCatalog, string>();

        public RuleVerifyTreeNodes(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            this.catalogs = ruleCatalogList == null ? new List<RuleCatalog>() : ruleCatalogList.list.ToList();
            this.rules = ruleList == null ? new List<Rule>() : ruleList.list.ToList();
            this.ruleVerifies = ruleVerifyList == null ? new List<RuleVerify>() : ruleVerifyList.list.ToList();

            // 分类本身不带上级，按服务的分类树定
            IRuleService ruleService = new RuleService();
            Dictionary<string, string> parentOf = new Dictionary<string, string>();
            // Root nodes of the service tree are given a null parent.
            AddParents(ruleService.GetRuleCatalogTree().list, null, parentOf);
            foreach (RuleCatalog catalog in this.catalogs)
            {
                string parentId;
                // A catalog that is missing from the service tree, or has a null id, gets a null
                // parent.
                this.parentIds[catalog] = catalog.catalogId != null && parentOf.TryGetValue(catalog.catalogId, out parentId) ? parentId : null;
            }
        }

        public IEnumerable<RuleCatalog> TopCatalogs()
        {
            // A catalog is top level when no supplied catalog has its parent's id. With A as a
            // root and B under A, supplying both makes only A top level; supplying only B makes B
            // top level.
            return this.catalogs.Where(c => !this.catalogs.Any(p => p.catalogId == this.parentIds[c]));
        }

        /// <summary>
        /// 分类：下级分类，再是其规则；规则：其稽核方法；稽核方法：无
        /// </summary>
        public IEnumerable<object> Children(object nodeData)
        {
            RuleCatalog catalog = nodeData as RuleCatalog;
            if (catalog != null)
            {
                // Subcatalogs come before rules, and each Where scans its whole list.
                return this.catalogs.Where(c => this.parentIds[c] == catalog.catalogId).Cast<object>()
                    .Concat(this.rules.Where(r => r.ruleCatalogId == catalog.catalogId));
            }
            Rule rule = nodeData as Rule;
            if (rule != null)
            {
                return this.ruleVerifies.Where(v => v.ruleId == rule.ruleId);
            }
            return Enumerable.Empty<object>();
        }

        private static void AddParents(IEnumerable<TreeNodeInfo> catalogNodes, string parentId, Dictionary<string, string> parentOf)
        {
            foreach (TreeNodeInfo node in catalogNodes)
            {
                // If an id repeats, the parent from its last occurrence in depth-first order wins.
                parentOf[node.id] = parentId;
                AddParents(node.childNodeList.list, node.id, parentOf);
            }
        }
    }
}
