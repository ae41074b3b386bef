/*
 * Dialog listing query schemes under a tree of scheme catalogs, built once in the constructor.
 * Catalogs are nested by levelCode prefix, and each scheme then goes under its catalog, or under
 * the root when that catalog is missing. Submit is enabled only on scheme items, and PointoItem
 * can preselect one. The choice is read from SelectedSchemeCondition after the window closes with
 * DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using PrileVex.AM.Models.Project;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Interface;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 选择稽核查询方案：方案按查询方案分类列出
    /// </summary>
    public partial class QueryConditionSetView : UserControl
    {
        /// <summary>
        /// Each view creates its own service instance.
        /// </summary>
        private readonly IQuerySchemeSetService schemeService = new QuerySchemeSetService();
        private QueryScheme selectedSchemeCondition;

        /// <summary>
        /// 只读时只能查看，不能确定
        /// </summary>
        public QueryConditionSetView(bool readOnly)
        {
            InitializeComponent();
            // Read-only hides submit but still builds the tree and lets the user browse.
            if (readOnly)
            {
                this.btnSubmit.Visibility = Visibility.Collapsed;
            }
            this.BuildTree();
            // Disabled after building; the selection handler enables it for scheme items.
            this.btnSubmit.IsEnabled = false;
        }

        /// <summary>
        /// 确定时选中的查询方案
        /// </summary>
        public QueryScheme SelectedSchemeCondition
        {
            get { return this.selectedSchemeCondition; }
        }

        /// <summary>
        /// 定位到该查询方案
        /// </summary>
        public void PointoItem(string querySchemeId)
        {
            // Searches depth first from the top; if no item matches, the current selection is
            // kept.
            RadTreeViewItem item = FindSchemeItem(this.schemeTree.Items, querySchemeId);
            if (item != null)
            {
                this.schemeTree.SelectedItem = item;
                item.EnsureVisible();
            }
        }

        /// <summary>
        /// 分类按 levelCode 分级：上级分类的 levelCode 是下级的前缀
        /// </summary>
        private void BuildTree()
        {
            // The root has no Tag, so selecting it never enables submit.
            RadTreeViewItem rootItem = new RadTreeViewItem { Header = "查询方案", IsExpanded = true };
            this.schemeTree.Items.Add(rootItem);

            List<KeyValuePair<string, RadTreeViewItem>> levelItems = new List<KeyValuePair<string, RadTreeViewItem>>();
            Dictionary<string, RadTreeViewItem> catalogItems = new Dictionary<string, RadTreeViewItem>();
            // Ordinal sorting puts a prefix before every code that extends it, for example 01
            // before 0101 before 010102, so a parent item exists before its children; a null
            // levelCode sorts as empty.
            foreach (SchemeCatalog catalog in this.schemeService.GetSchemeCatalogList().list.OrderBy(c => c.levelCode ?? string.Empty, StringComparer.Ordinal))
            {
                string levelCode = catalog.levelCode ?? string.Empty;
                // The parent is the longest non-empty, strictly shorter code already added that
                // prefixes this one. For 010102 with 01 and 0101 present, 0101 wins; with no
                // match, such as 0201 without 02, the item goes under the root.
                RadTreeViewItem parentItem = levelItems
                    .Where(p => p.Key.Length > 0 && p.Key.Length < levelCode.Length && levelCode.StartsWith(p.Key, StringComparison.Ordinal))
                    .OrderByDescending(p => p.Key.Length)
                    .Select(p => p.Value)
                    .FirstOrDefault() ?? rootItem;
                RadTreeViewItem item = new RadTreeViewItem { Header = catalog.catalogName, Tag = catalog };
                parentItem.Items.Add(item);
                levelItems.Add(new KeyValuePair<string, RadTreeViewItem>(levelCode, item));
                // A repeated catalogId overwrites the earlier entry, so schemes go under the last
                // item with that id.
                catalogItems[catalog.catalogId] = item;
            }

            foreach (QueryScheme scheme in this.schemeService.GetQuerySchemeList().list)
            {
                RadTreeViewItem parentItem;
                // A null or unknown catalogId puts the scheme directly under the root.
                if (scheme.catalogId == null || !catalogItems.TryGetValue(scheme.catalogId, out parentItem))
                {
                    parentItem = rootItem;
                }
                parentItem.Items.Add(new RadTreeViewItem { Header = scheme.schemeName, Tag = scheme });
            }
        }

        private static RadTreeViewItem FindSchemeItem(ItemCollection items, string querySchemeId)
        {
            foreach (object child in items)
            {
                RadTreeViewItem item = child as RadTreeViewItem;
                QueryScheme scheme = item.Tag as QueryScheme;
                if (scheme != null && scheme.querySchemeId == querySchemeId)
                {
                    return item;
                }
                RadTreeViewItem found = FindSchemeItem(item.Items, querySchemeId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private void SchemeTree_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            RadTreeViewItem item = this.schemeTree.SelectedItem as RadTreeViewItem;
            this.btnSubmit.IsEnabled = item != null && item.Tag is QueryScheme;
        }

        private void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Submit is enabled only when the selected item's Tag is a QueryScheme.
            this.selectedSchemeCondition = (this.schemeTree.SelectedItem as RadTreeViewItem).Tag as QueryScheme;
            this.Close(true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel clears any earlier choice.
            this.selectedSchemeCondition = null;
            this.Close(false);
        }

        private void Close(bool dialogResult)
        {
            RadWindow window = RadWindow.GetParentRadWindow(this);
            window.DialogResult = dialogResult;
            window.Close();
        }
    }
}
