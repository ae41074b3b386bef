/*
 * Creates audit-method tree nodes, keeps each node's parent outside the node, and derives checked
 * and locked states from children. Parent links live in a ConditionalWeakTable, so a link does not
 * keep a node alive. selectedAMTreeNodeInfo changes a whole subtree and recomputes it from the
 * bottom up but leaves the ancestors stale. seleteParentAMTreeNodeInfo then recomputes each
 * ancestor, nearest first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.CommonModule.NavData
{
    /// <summary>
    /// 建稽核方法树的节点并记住其上级（节点本身不带上级），按上级和下级推算勾选状态。
    /// 稽核方法按自己的状态；有下级的节点：有可勾选的下级时，可勾选的下级都勾选才勾选；
    /// 下级都锁定时自己也锁定，下级都勾选才勾选
    /// </summary>
    public static class TreeNodeCreaterFactory
    {
        /// <summary>
        /// Keyed by child node; Add throws for a key already present, so each node can be attached
        /// to a parent only once.
        /// </summary>
        private static readonly ConditionalWeakTable<AMTreeNodeInfo, AMTreeNodeInfo> parents = new ConditionalWeakTable<AMTreeNodeInfo, AMTreeNodeInfo>();

        /// <summary>
        /// 节点的各级上级，顶级在前，不含节点本身
        /// </summary>
        public static Queue<AMTreeNodeInfo> getParentAMTreeNodeInfo(AMTreeNodeInfo node)
        {
            List<AMTreeNodeInfo> path = new List<AMTreeNodeInfo>();
            // Walking upward and inserting at the front puts the top ancestor first: for a method
            // under a rule under a catalog, the queue yields the catalog, then the rule.
            for (AMTreeNodeInfo parent = Parent(node); parent != null; parent = Parent(parent))
            {
                path.Insert(0, parent);
            }
            return new Queue<AMTreeNodeInfo>(path);
        }

        /// <summary>
        /// 勾选或取消节点及其下各级，锁定的稽核方法不变，有下级的节点按下级重算
        /// </summary>
        public static void selectedAMTreeNodeInfo(AMTreeNodeInfo node, bool isSelected)
        {
            // Leaves include audit methods and empty catalogs or rules; locked leaves keep their
            // state.
            if (node.ChildNodeList.list.Count == 0)
            {
                if (IsEnable(node))
                {
                    node.SelectState = isSelected ? AMSelectStateType.SelectedAndEnable : AMSelectStateType.UnSelectedAndEnable;
                }
                return;
            }
            foreach (AMTreeNodeInfo child in node.ChildNodeList.list)
            {
                selectedAMTreeNodeInfo(child, isSelected);
            }
            // Runs after all children are updated, so each level is recomputed from children that
            // are already final.
            RefreshState(node);
        }

        /// <summary>
        /// 按下级重算节点的各级上级
        /// </summary>
        public static void seleteParentAMTreeNodeInfo(AMTreeNodeInfo node)
        {
            // Nearest parent first, so each level is refreshed after the child it depends on.
            for (AMTreeNodeInfo parent = Parent(node); parent != null; parent = Parent(parent))
            {
                RefreshState(parent);
            }
        }

        /// <summary>
        /// 分类、规则或稽核方法的节点，挂到上级下（上级为 null 时是顶级）
        /// </summary>
        internal static AMTreeNodeInfo CreateAMTreeNodeInfo(object nodeData, AMTreeNodeInfo parent)
        {
            AMTreeNodeInfo node = new AMTreeNodeInfo();
            node.TreeNodeData = nodeData;
            node.TreeNodeShowName = ShowName(nodeData);
            // Top-level nodes get no parent entry, so Parent returns null for them.
            if (parent != null)
            {
                parent.ChildNodeList.list.Add(node);
                parents.Add(node, parent);
            }
            return node;
        }

        /// <summary>
        /// 有下级的节点按下级定状态；没有下级的不变
        /// </summary>
        internal static void RefreshState(AMTreeNodeInfo node)
        {
            IList<AMTreeNodeInfo> children = node.ChildNodeList.list;
            if (children.Count == 0)
            {
                return;
            }
            // Example: children that are checked-enabled, unchecked-enabled and checked-locked
            // give an enabled list of two that are not all checked, so the node becomes
            // UnSelectedAndEnable. If every child is locked, the node is locked too, and checked
            // only when all children are checked.
            List<AMTreeNodeInfo> enabled = children.Where(IsEnable).ToList();
            if (enabled.Count > 0)
            {
                node.SelectState = enabled.All(IsSelected) ? AMSelectStateType.SelectedAndEnable : AMSelectStateType.UnSelectedAndEnable;
            }
            else
            {
                node.SelectState = children.All(IsSelected) ? AMSelectStateType.SelectedAndDisableAndParentCanSelect : AMSelectStateType.UnSelectedAndDisableAndParentCanSelect;
            }
        }

        private static AMTreeNodeInfo Parent(AMTreeNodeInfo node)
        {
            AMTreeNodeInfo parent;
            return parents.TryGetValue(node, out parent) ? parent : null;
        }

        private static bool IsEnable(AMTreeNodeInfo node)
        {
            return node.SelectState == AMSelectStateType.UnSelectedAndEnable || node.SelectState == AMSelectStateType.SelectedAndEnable;
        }

        private static bool IsSelected(AMTreeNodeInfo node)
        {
            // Checked-and-locked counts as checked, so a locked checked child still lets a fully
            // locked parent show checked.
            return node.SelectState == AMSelectStateType.SelectedAndEnable || node.SelectState == AMSelectStateType.SelectedAndDisableAndParentCanSelect;
        }

        private static string ShowName(object nodeData)
        {
            if (nodeData is RuleCatalog)
            {
                return ((RuleCatalog)nodeData).catalogName;
            }
            if (nodeData is Rule)
            {
                return ((Rule)nodeData).ruleName;
            }
            if (nodeData is RuleVerify)
            {
                return ((RuleVerify)nodeData).verifyName;
            }
            // Any other node data gets no display name.
            return null;
        }
    }
}
