/*
 * Turns a TreeNodeInfo hierarchy into CommTreeViewItems, recursing from the first node in the
 * list. Each item's tag is the node data and its checkbox shows the node name. Every checkbox gets
 * the supplied checked and unchecked handlers. Verify nodes start checked when their verifyId is
 * in the selected list.
 */
using System.Linq;
using System.Windows;
using PrileVex.AM.Common.TreeDataBinding;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.Helper
{
    /// <summary>
    /// 把规则树（TreeNodeInfo）建成带复选框的 CommTreeViewItem，节点的 Tag 是其对象，
    /// 复选框的勾选和取消交给给出的处理
    /// </summary>
    public class RuleVerifyTreeBuilder
    {
        private readonly BusinessDataSetObject<RuleVerify> selectedRuleVerifyList;
        private readonly RoutedEventHandler checkedHandler;
        private readonly RoutedEventHandler uncheckedHandler;
        private readonly bool isShowRuleVerify;

        /// <param name="selectedRuleVerifyList">建成已勾选的稽核方法</param>
        /// <param name="isShowRuleVerify">规则下是否建稽核方法；不建时规则是叶子</param>
        public RuleVerifyTreeBuilder(BusinessDataSetObject<RuleVerify> selectedRuleVerifyList, RoutedEventHandler checkedHandler, RoutedEventHandler uncheckedHandler, bool isShowRuleVerify)
        {
            this.selectedRuleVerifyList = selectedRuleVerifyList;
            this.checkedHandler = checkedHandler;
            this.uncheckedHandler = uncheckedHandler;
            this.isShowRuleVerify = isShowRuleVerify;
        }

        /// <summary>
        /// 树的根节点（列表中的第一个，即"稽核内容"）连同其下各级，根节点展开；列表为空时为 null
        /// </summary>
        public RadTreeViewItem BuilderTree(IBusinessDataSetObject<TreeNodeInfo> treeNodeInfoList)
        {
            if (treeNodeInfoList == null || treeNodeInfoList.list.Count == 0)
            {
                return null;
            }
            // Only the first list entry is built; any other top-level entries are ignored.
            CommTreeViewItem root = this.MakeItem(treeNodeInfoList.list[0]);
            root.IsExpanded = true;
            return root;
        }

        private CommTreeViewItem MakeItem(TreeNodeInfo node)
        {
            CommTreeViewItem item = new CommTreeViewItem();
            item.Tag = node.nodeData;
            item.CheckBox.Content = node.name;
            RuleVerify ruleVerify = node.nodeData as RuleVerify;
            if (ruleVerify != null && this.selectedRuleVerifyList != null)
            {
                // Comparison goes by verifyId, with null entries skipped.
                item.CheckBox.IsChecked = this.selectedRuleVerifyList.list.Any(v => v != null && v.verifyId == ruleVerify.verifyId);
            }
            item.CheckBox.Checked += this.checkedHandler;
            item.CheckBox.Unchecked += this.uncheckedHandler;

            foreach (TreeNodeInfo child in node.childNodeList.list)
            {
                // A hidden verify node is skipped together with anything below it; all other nodes
                // recurse fully.
                if (child.nodeData is RuleVerify && !this.isShowRuleVerify)
                {
                    continue;
                }
                // childNodeList is dereferenced on every node, so each node needs a list, even an
                // empty one.
                item.Items.Add(this.MakeItem(child));
            }
            return item;
        }
    }
}
