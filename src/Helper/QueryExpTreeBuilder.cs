/*
 * Builds a Telerik RadTreeView of query-scheme catalogs and query schemes, and later finds and
 * selects one scheme node by id. BuilderTreeRootItem makes a root node, one node per AMCatalog and
 * one leaf per QueryExp, and each node carries its model object in Tag. AddChildItems attaches the
 * leaves, while MakeItem and MakeHeadPanel draw an icon-plus-text header. PointoItem walks the
 * finished tree through FindAndExpandItem and GetMatchedItem, expanding the path to the match. The
 * search tests Tag for a QueryExp, so it can only find leaves whose Tag holds one.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

using System.Windows.Media.Imaging;
using System.Collections.Generic;
using PrileVex.AM.Models.Rule;
using System.Linq;

namespace PrileVex.AM.Rule.Helper
{
    public class QueryExpTreeBuilder
    {
        /// <summary>
        /// Left margin shared by every header TextBlock, giving a 5-unit gap between icon and
        /// label. Thickness is a struct, so each assignment copies it.
        /// </summary>
        private static Thickness margn = new Thickness(5, 0, 0, 0);

        /// <summary>
        /// 处理查询方案归档时的根节点
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="catalogList"></param>
        /// <param name="queryExpList"></param>
        /// <param name="rootText"></param>
        public static void BuilderTreeRootItem(RadTreeView treeView, 
                                                IEnumerable<AMCatalog> catalogList,
                                                IEnumerable<QueryExp> queryExpList,
                                                string rootText)
        {
            // The root gets no Tag, unlike every other node. It must not be passed to
            // AddChildItems, which reads Tag as an AMCatalog.
            RadTreeViewItem rootItem = MakeRootItem(rootText);
            treeView.Items.Add(rootItem);

            // The first pass creates a node for every catalog before any linking, so a child
            // catalog listed before its parent can still find the parent's node. Add throws if two
            // catalogs share a catalogId.
            Dictionary<string, RadTreeViewItem> catalogTreeItems = new Dictionary<string, RadTreeViewItem>();

            RadTreeViewItem catalogTreeItem;
            foreach (AMCatalog catalog in catalogList)
            {
                catalogTreeItem = MakeItem(catalog, catalog.catalogName, "/images/AuditManagement/ContentPage/QueryExpCatalog.png");
                catalogTreeItems.Add(catalog.catalogId, catalogTreeItem);
            }

            RadTreeViewItem parentCatalogTreeItem;
            string parentCatalogId;
            // In the second pass, each catalog first gets its query-scheme leaves and is then hung
            // under its parent, with levelCode used as the parent's catalogId.
            foreach (RadTreeViewItem entry in catalogTreeItems.Values)
            {
                AddChildItems(entry, queryExpList);

                parentCatalogId = ((entry.Tag) as AMCatalog).levelCode;
                // A null, empty or whitespace levelCode makes a top-level catalog. Example:
                // catalog A with a blank levelCode goes under the root, and catalog B whose
                // levelCode equals A's catalogId goes under A.
                if (string.IsNullOrWhiteSpace(parentCatalogId))
                {
                    rootItem.Items.Add(entry);
                }
                else
                {
                    // The indexer throws KeyNotFoundException when levelCode names no catalog in
                    // catalogList, so every parent must be in the same list.
                    parentCatalogTreeItem = catalogTreeItems[parentCatalogId];
                    parentCatalogTreeItem.Items.Add(entry);
                }
                
            }
        }
        
        /// <summary>
        /// 处理查询方案归档的各级节点
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="queryExpList"></param>
        public static void AddChildItems(RadTreeViewItem parentItem, IEnumerable<QueryExp> queryExpList)
        {
            // The parent's Tag must be an AMCatalog; any other Tag makes the cast yield null and
            // this line throw.
            string aCatalogId = ((parentItem.Tag) as AMCatalog).catalogId;
            // Filters the whole list for each catalog, so leaves keep queryExpList order. A scheme
            // whose catalogId matches no catalog never appears.
            IEnumerable<QueryExp> queryExpQuery = queryExpList.Where(queryExp => queryExp.catalogId == aCatalogId);

            RadTreeViewItem item;
            foreach (QueryExp queryExp in queryExpQuery)
            {
                item = MakeItem(queryExp, queryExp.queryExpName, "/images/AuditManagement/ContentPage/QueryExp.png");
                parentItem.Items.Add(item);
            }
        }


        /// <summary>
        /// 将选择点定位在TreeView的选定结点
        /// </summary>
        /// <param name="aQueryExpId"></param>
        /// <param name="radTreeView"></param>
        public static void PointoItem(string aQueryExpId, RadTreeView radTreeView)
        {
            // Only the empty string returns early. A null id goes on to the search, where it can
            // match only a QueryExp whose queryExpId is null.
            if (aQueryExpId == string.Empty)
            {
                return;
            }

            RadTreeViewItem rtvItem = null;
            // Searches top-level items in order and stops at the first match, so with duplicate
            // ids only the earliest in depth-first order is selected.
            foreach (RadTreeViewItem parentItem in radTreeView.Items)
            {
                rtvItem = FindAndExpandItem(aQueryExpId, parentItem);
                if (rtvItem != null)
                {
                    // FindAndExpandItem expands the nodes below this one on the path. The
                    // top-level node is expanded here, so the whole path is open before selecting
                    // and scrolling.
                    parentItem.IsExpanded = true;
                    radTreeView.SelectedItem = rtvItem;
                    rtvItem.Focus();
                    rtvItem.EnsureVisible();
                    break;
                }
            }
        }

        /// <summary>
        /// 构造TreeViewItem的根节点
        /// </summary>
        /// <param name="rootItemLabel"></param>
        /// <returns></returns>
        private static RadTreeViewItem MakeRootItem(string rootItemLabel)
        {
            RadTreeViewItem rootItem = new RadTreeViewItem();
            // The root starts expanded so the top-level catalogs show at once.
            rootItem.IsExpanded = true;

            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;

            Image img = new Image();
            // Uses a fixed catalog icon, unlike MakeItem, which takes the icon path from its
            // caller.
            img.Source = new BitmapImage(new System.Uri(@"/images/AuditManagement/ContentPage/QueryExpCatalog.png", System.UriKind.Relative));

            TextBlock tb = new TextBlock();
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Margin = margn;
            tb.Text = rootItemLabel;

            stackPanel.Children.Add(img);
            stackPanel.Children.Add(tb);
            rootItem.Header = stackPanel;

            return rootItem;
        }
        /// <summary>
        /// 构造树节点
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="head"></param>
        /// <returns></returns>
        private static RadTreeViewItem MakeItem(object obj, string head, string imageUrl)
        {
            RadTreeViewItem item = new RadTreeViewItem();
            // Tag holds the model object, an AMCatalog or a QueryExp here, which AddChildItems and
            // GetMatchedItem read back.
            item.Tag = obj;
            item.Header = MakeHeadPanel(head,imageUrl);

            return item;
        }

        /// <summary>
        /// 构造树节点的头
        /// </summary>
        /// <param name="textName"></param>
        /// <returns></returns>
        private static StackPanel MakeHeadPanel(string textName, string imageUrl)
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;

            Image img = new Image();
            img.Source = new BitmapImage(new System.Uri(imageUrl, System.UriKind.Relative));

            TextBlock tb = new TextBlock();
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Margin = margn;
            tb.Text = textName;

            stackPanel.Children.Add(img);
            stackPanel.Children.Add(tb);

            return stackPanel;
        }




        /// <summary>
        /// 递归检索匹配结点并展开父结点
        /// </summary>
        /// <param name="aQueryExpId"></param>
        /// <param name="aRtvItem"></param>
        /// <returns></returns>
        private static RadTreeViewItem FindAndExpandItem(string aQueryExpId, RadTreeViewItem aRtvItem)
        {
            RadTreeViewItem rtvItem = null;
            // Repeats PointoItem's empty-string guard, so a direct call with an empty id returns
            // null without walking the tree.
            if (aQueryExpId == string.Empty)
            {
                return rtvItem;
            }

            // Only childless nodes are tested for a match, so a node with children is never
            // returned itself. An empty catalog node is tested but fails the QueryExp check.
            if (aRtvItem.HasItems)
            {
                foreach (RadTreeViewItem item in aRtvItem.Items)
                {
                    rtvItem = FindAndExpandItem(aQueryExpId, item);
                    if (rtvItem != null)
                    {
                        // Expands each node on the way back up from the match, opening the path
                        // below the top-level item.
                        item.IsExpanded = true;
                        break;
                    }
                }
            }
            else
            {
                rtvItem = GetMatchedItem(aQueryExpId, aRtvItem);
            }

            return rtvItem;
        }

        /// <summary>
        /// 匹配查询方案结点
        /// </summary>
        /// <param name="aQueryExpId"></param>
        /// <param name="aRtvItem"></param>
        /// <returns></returns>
        private static RadTreeViewItem GetMatchedItem(string aQueryExpId, RadTreeViewItem aRtvItem)
        {
            RadTreeViewItem matchedItem = null;
            // This type check skips catalog and root nodes.
            if (aRtvItem.Tag is QueryExp)
            {
                QueryExp queryExp = aRtvItem.Tag as QueryExp;
                if (queryExp.queryExpId == aQueryExpId)
                {
                    matchedItem = aRtvItem;
                    matchedItem.IsExpanded = true;
                }
            }

            return matchedItem;
        }
    }
}
