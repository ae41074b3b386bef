/*
 * Turns the server's catalog tree into RadTreeViewItems under a single untagged root, and finds
 * items again by catalog id. Build replaces whatever the tree held, so items found before a
 * rebuild are stale afterwards.
 */
using System.Windows.Controls;
using PrileVex.AM.Models.CustomModels;
using PrileVex.RIA.Base.BO.Generic;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 规则分类树的节点：根节点的 Tag 为空，分类节点的 Tag 为其 TreeNodeInfo（nodeData 为 RuleCatalog）
    /// </summary>
    internal static class RuleCatalogTreeItems
    {
        public static RadTreeViewItem Build(RadTreeView tree, IBusinessDataSetObject<TreeNodeInfo> catalogNodes)
        {
            tree.Items.Clear();
            RadTreeViewItem root = new RadTreeViewItem { Header = "规则分类", IsExpanded = true };
            AddItems(root, catalogNodes);
            tree.Items.Add(root);
            return root;
        }

        /// <summary>
        /// 该分类的节点，没有时为空
        /// </summary>
        public static RadTreeViewItem Find(ItemsControl parent, string catalogId)
        {
            // Depth-first search, each item checked before its children, so the first match in
            // display order wins. The untagged root is skipped, but its children are searched.
            foreach (RadTreeViewItem item in parent.Items)
            {
                TreeNodeInfo node = item.Tag as TreeNodeInfo;
                if (node != null && node.id == catalogId)
                {
                    return item;
                }
                RadTreeViewItem found = Find(item, catalogId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static void AddItems(RadTreeViewItem parent, IBusinessDataSetObject<TreeNodeInfo> nodes)
        {
            foreach (TreeNodeInfo node in nodes.list)
            {
                // The node becomes the item's Tag, which is how Find and the manage view read the
                // catalog back. Every level starts expanded.
                RadTreeViewItem item = new RadTreeViewItem { Header = node.name, Tag = node, IsExpanded = true };
                AddItems(item, node.childNodeList);
                parent.Items.Add(item);
            }
        }
    }
}
