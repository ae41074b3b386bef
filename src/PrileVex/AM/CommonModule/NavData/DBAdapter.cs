/*
 * Turns flat lists of catalogs, rules and audit methods into a checkable tree of AMTreeNodeInfo
 * nodes. RuleVerifyTreeNodes supplies the top catalogs and each node's children. Adapt walks them
 * depth first and creates each node through TreeNodeCreaterFactory, which attaches it to its
 * parent. The selected and read-only lists are indexed by verifyId up front, so each leaf's state
 * comes from a dictionary lookup. States are set bottom-up: leaves from the two dictionaries, then
 * each catalog or rule from its finished children.
 */
using System.Collections.Generic;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.CommonModule.NavData
{
    /// <summary>
    /// 把分类、规则和稽核方法的列表变成勾选用的稽核方法树（AMTreeNodeInfo）
    /// </summary>
    public class DBAdapter
    {
        /// <summary>
        /// 顶级分类的节点，各带下级；稽核方法都未勾选
        /// </summary>
        public IBusinessDataSetObject<AMTreeNodeInfo> adapter(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            // ById turns the null selections into empty dictionaries, so every audit method starts
            // unselected and enabled.
            return this.adapter(ruleCatalogList, ruleList, ruleVerifyList, null, null);
        }

        /// <summary>
        /// 顶级分类的节点，各带下级。稽核方法在已选中的勾选、在只读已选中的锁定；
        /// 已选的稽核方法节点用已选列表中的那个对象。没有下级的分类和规则锁定为未勾选，
        /// 其余分类和规则按下级推算
        /// </summary>
        public IBusinessDataSetObject<AMTreeNodeInfo> adapter(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList,
            IBusinessDataSetObject<RuleVerify> selectedRuleVerify, IBusinessDataSetObject<RuleVerify> readOnlySelectedRuleVerify)
        {
            RuleVerifyTreeNodes nodes = new RuleVerifyTreeNodes(ruleCatalogList, ruleList, ruleVerifyList);
            Dictionary<string, RuleVerify> selected = ById(selectedRuleVerify);
            Dictionary<string, RuleVerify> readOnlySelected = ById(readOnlySelectedRuleVerify);

            BusinessDataSetObject<AMTreeNodeInfo> tree = new BusinessDataSetObject<AMTreeNodeInfo>();
            // Only top catalogs go into tree.list; deeper nodes are reachable through their
            // parents' ChildNodeList.
            foreach (RuleCatalog catalog in nodes.TopCatalogs())
            {
                tree.list.Add(this.Adapt(catalog, null, nodes, selected, readOnlySelected));
            }
            return tree;
        }

        private AMTreeNodeInfo Adapt(object nodeData, AMTreeNodeInfo parent, RuleVerifyTreeNodes nodes,
            Dictionary<string, RuleVerify> selected, Dictionary<string, RuleVerify> readOnlySelected)
        {
            RuleVerify ruleVerify = nodeData as RuleVerify;
            if (ruleVerify != null)
            {
                bool isSelected = selected.ContainsKey(ruleVerify.verifyId);
                // For a selected method, the node holds the instance from the selected list rather
                // than the one from ruleVerifyList.
                AMTreeNodeInfo verifyNode = TreeNodeCreaterFactory.CreateAMTreeNodeInfo(isSelected ? selected[ruleVerify.verifyId] : ruleVerify, parent);
                if (readOnlySelected.ContainsKey(ruleVerify.verifyId))
                {
                    // Read-only decides enablement over selection: a method in both lists is shown
                    // checked but locked, and one only in the read-only list is locked unchecked.
                    verifyNode.SelectState = isSelected ? AMSelectStateType.SelectedAndDisableAndParentCanSelect : AMSelectStateType.UnSelectedAndDisableAndParentCanSelect;
                }
                else
                {
                    verifyNode.SelectState = isSelected ? AMSelectStateType.SelectedAndEnable : AMSelectStateType.UnSelectedAndEnable;
                }
                return verifyNode;
            }

            AMTreeNodeInfo node = TreeNodeCreaterFactory.CreateAMTreeNodeInfo(nodeData, parent);
            // Children are adapted before this node's state is set, so the count and RefreshState
            // below see their final states.
            foreach (object child in nodes.Children(nodeData))
            {
                this.Adapt(child, node, nodes, selected, readOnlySelected);
            }
            // A catalog or rule with nothing under it is locked unchecked; when its parent also
            // has enabled children, RefreshState ignores it.
            if (node.ChildNodeList.list.Count == 0)
            {
                node.SelectState = AMSelectStateType.UnSelectedAndDisableAndParentCanSelect;
            }
            else
            {
                TreeNodeCreaterFactory.RefreshState(node);
            }
            return node;
        }

        private static Dictionary<string, RuleVerify> ById(IBusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            Dictionary<string, RuleVerify> dictionary = new Dictionary<string, RuleVerify>();
            if (ruleVerifyList != null)
            {
                foreach (RuleVerify ruleVerify in ruleVerifyList.list)
                {
                    // Null entries and entries without a verifyId are skipped; with duplicate ids
                    // the later entry wins.
                    if (ruleVerify != null && ruleVerify.verifyId != null)
                    {
                        dictionary[ruleVerify.verifyId] = ruleVerify;
                    }
                }
            }
            return dictionary;
        }
    }
}
