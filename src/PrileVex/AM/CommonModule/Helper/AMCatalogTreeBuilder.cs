/*
 * Rebuilds a RadTreeView from catalogs and query expressions. It adds a root first and creates one
 * item per catalog keyed by catalogId. It then links each catalog under its parent and each
 * expression under its catalog.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls;
using PrileVex.AM.Models.Rule;

namespace PrileVex.AM.CommonModule.Helper
{
    /// <summary>
    /// 查询条件分类树：根节点（Tag 为空）下按 levelCode 挂分类（Tag 为 AMCatalog），分类下挂查询条件（Tag 为 QueryExp）
    /// </summary>
    public static class AMCatalogTreeBuilder
    {
        public static RadTreeViewItem BuildTree(RadTreeView tree, string rootName, IEnumerable<AMCatalog> catalogs, IEnumerable<QueryExp> queryExps)
        {
            tree.Items.Clear();
            RadTreeViewItem rootItem = MakeItem(null, rootName);
            rootItem.IsExpanded = true;
            tree.Items.Add(rootItem);

            // ToDictionary throws on a duplicate catalogId or a null one, so each catalog needs a
            // unique, non-null id.
            Dictionary<string, RadTreeViewItem> catalogItems = catalogs.ToDictionary(catalog => catalog.catalogId, catalog => MakeItem(catalog, catalog.catalogName));
            RadTreeViewItem parentItem;
            // All items exist before linking starts, so a catalog listed before its parent still
            // attaches under it.
            foreach (AMCatalog catalog in catalogs)
            {
                // 上级分类不在本类分类中时挂到根节点下
                if (string.IsNullOrWhiteSpace(catalog.levelCode) || !catalogItems.TryGetValue(catalog.levelCode, out parentItem))
                {
                    parentItem = rootItem;
                }
                parentItem.Items.Add(catalogItems[catalog.catalogId]);
            }

            foreach (QueryExp queryExp in queryExps)
            {
                // Expressions with a null or unknown catalogId are dropped rather than placed
                // under the root.
                if (queryExp.catalogId != null && catalogItems.TryGetValue(queryExp.catalogId, out parentItem))
                {
                    parentItem.Items.Add(MakeItem(queryExp, queryExp.queryExpName));
                }
            }
            return rootItem;
        }

        public static RadTreeViewItem MakeItem(object tag, string header)
        {
            return new RadTreeViewItem { Tag = tag, Header = header };
        }
    }
}
