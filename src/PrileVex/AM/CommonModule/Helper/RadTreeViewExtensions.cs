/*
 * Extension methods that find a data item's RadTreeViewItem with ContainerFromItemRecursive and
 * set whether it is expanded or selected. Expanding retries the lookup once after a layout pass.
 * With includeChildren, it walks down through the containers generated after each expansion.
 */
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.Helper
{
    /// <summary>
    /// 数据绑定的 RadTreeView 上按数据项展开、选中节点；节点容器尚未生成时不做什么
    /// </summary>
    public static class RadTreeViewExtensions
    {
        /// <summary>
        /// 展开或收起数据项的节点；includeChildren 时连同其下已生成的各级节点
        /// </summary>
        public static void SetSingleExpandState(this RadTreeView treeView, object item, bool isExpanded, bool includeChildren)
        {
            RadTreeViewItem container = treeView.ContainerFromItemRecursive(item);
            if (container == null)
            {
                // 先布局，生成刚展开的上级节点的子项
                treeView.UpdateLayout();
                container = treeView.ContainerFromItemRecursive(item);
            }
            if (container != null)
            {
                SetExpandState(container, isExpanded, includeChildren);
            }
        }

        public static void SetSelectedState(this RadTreeView treeView, object item, bool isSelected)
        {
            // There is no layout retry here, so an item under a just-expanded parent may have no
            // container yet and is left as it is.
            RadTreeViewItem container = treeView.ContainerFromItemRecursive(item);
            if (container != null)
            {
                container.IsSelected = isSelected;
            }
        }

        private static void SetExpandState(RadTreeViewItem container, bool isExpanded, bool includeChildren)
        {
            container.IsExpanded = isExpanded;
            if (!includeChildren)
            {
                return;
            }
            // Layout after expanding generates this item's child containers, so ContainerFromIndex
            // can return them.
            container.UpdateLayout();
            for (int i = 0; i < container.Items.Count; i++)
            {
                RadTreeViewItem child = container.ItemContainerGenerator.ContainerFromIndex(i) as RadTreeViewItem;
                // Children whose containers are still not generated are skipped, and their
                // subtrees keep their current state.
                if (child != null)
                {
                    SetExpandState(child, isExpanded, true);
                }
            }
        }
    }
}
