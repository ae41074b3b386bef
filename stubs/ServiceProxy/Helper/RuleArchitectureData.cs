// Stands in for the application server library's queries over the rule architecture (规则体系).
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.ruleService.Helper
{
    public class RuleArchitectureData
    {
        /// <summary>
        /// 稽核方法，带询证资料、分段和表达式
        /// </summary>
        public IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(Rule rule)
        {
            return DataStore.Current.ReadVerifies(rule.ruleId, true);
        }

        /// <summary>
        /// 顶级分类节点的列表（没有根节点），到稽核方法为止
        /// </summary>
        public IBusinessDataSetObject<TreeNodeInfo> GetRuleVerifyFullTree()
        {
            return DataStore.Current.ReadCatalogTree(DataStore.RuleTreeKind.Full);
        }

        public IBusinessDataSetObject<Rule> GetNotStopRule()
        {
            DataStore store = DataStore.Current;
            return RuleList(store, store.Rules.Where(r => !r.isStop && DataStore.IsVisibleRule(r)));
        }

        /// <summary>
        /// 未停用且所属规则未停用的稽核方法
        /// </summary>
        public IBusinessDataSetObject<RuleVerify> GetNotStopRuleVerifyList()
        {
            DataStore store = DataStore.Current;
            return VerifyList(store, store.RuleVerifies.Where(v =>
            {
                Rule rule = store.FindRule(v.ruleId);
                return !v.isStop && rule != null && !rule.isStop && DataStore.IsVisibleRule(rule);
            }));
        }

        /// <summary>
        /// 已下发的稽核方法
        /// </summary>
        public IBusinessDataSetObject<RuleVerify> GetHasDownRuleVerifyList()
        {
            DataStore store = DataStore.Current;
            return VerifyList(store, store.RuleVerifies.Where(v => v.isAlreadyDown));
        }

        /// <summary>
        /// 这些稽核方法所属的规则，按存储顺序，不重复
        /// </summary>
        public IBusinessDataSetObject<Rule> GetRuleListByRuleVerifyList(IBusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            DataStore store = DataStore.Current;
            HashSet<string> ruleIds = new HashSet<string>(ruleVerifyList.list.Select(v => v.ruleId));
            return RuleList(store, store.Rules.Where(r => ruleIds.Contains(r.ruleId)));
        }

        /// <summary>
        /// 这些规则所在的分类及其各级上级分类，按存储顺序
        /// </summary>
        public IBusinessDataSetObject<RuleCatalog> GetRuleCatalogByRuleList(IBusinessDataSetObject<Rule> ruleList)
        {
            DataStore store = DataStore.Current;
            HashSet<string> catalogIds = new HashSet<string>();
            foreach (Rule rule in ruleList.list)
            {
                RuleCatalogRow catalog = store.FindRuleCatalog(rule.ruleCatalogId);
                while (catalog != null && catalogIds.Add(catalog.catalogId))
                {
                    catalog = store.FindRuleCatalog(catalog.parentId);
                }
            }
            BusinessDataSetObject<RuleCatalog> list = new BusinessDataSetObject<RuleCatalog>();
            foreach (RuleCatalogRow catalog in store.RuleCatalogs.Where(c => catalogIds.Contains(c.catalogId)))
            {
                list.list.Add(store.ReadRuleCatalog(catalog));
            }
            return list;
        }

        private static BusinessDataSetObject<Rule> RuleList(DataStore store, IEnumerable<Rule> rules)
        {
            BusinessDataSetObject<Rule> list = new BusinessDataSetObject<Rule>();
            foreach (Rule rule in rules)
            {
                Rule copy = DataStore.Copy(rule);
                copy.ruleVerifyList = store.ReadVerifies(rule.ruleId, false);
                list.list.Add(copy);
            }
            return list;
        }

        private static BusinessDataSetObject<RuleVerify> VerifyList(DataStore store, IEnumerable<RuleVerify> verifies)
        {
            BusinessDataSetObject<RuleVerify> list = new BusinessDataSetObject<RuleVerify>();
            foreach (RuleVerify verify in verifies)
            {
                list.list.Add(store.ReadVerify(verify, false));
            }
            return list;
        }
    }
}
