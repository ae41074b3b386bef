/*
 * Dialog for choosing one query condition from a tree of catalogs and conditions, both supplied by
 * the two handlers. The catalog button opens AMCatalogMgrView on the same catalog handler and
 * rebuilds the tree when that window closes. Submit is enabled only on query-condition items. The
 * choice is read from SelectedQueryExp after the window closes with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.AM.Models.Rule;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 选择一类查询条件（科目汇总、明细帐）：分类树由 catalogHandler 给出，条件由 queryHandler 给出
    /// </summary>
    public partial class QueryExpMgrView : UserControl
    {
        /// <summary>
        /// Held for the view's lifetime; LoadTree reads from both handlers on every rebuild.
        /// </summary>
        private readonly ICatalogHandler catalogHandler;
        private readonly IQueryHandler queryHandler;
        private QueryExp selectedQueryExp;

        /// <summary>
        /// 只读时只能查看，不能维护分类，也不能确定
        /// </summary>
        public QueryExpMgrView(ICatalogHandler catalogHandler, IQueryHandler queryHandler, bool readOnly)
        {
            InitializeComponent();
            this.catalogHandler = catalogHandler;
            this.queryHandler = queryHandler;
            // Read-only hides both catalog maintenance and submit.
            if (readOnly)
            {
                this.btnCatalogSet.Visibility = Visibility.Collapsed;
                this.btnSubmit.Visibility = Visibility.Collapsed;
            }
            this.LoadTree();
        }

        /// <summary>
        /// 确定时选中的查询条件
        /// </summary>
        public QueryExp SelectedQueryExp
        {
            get { return this.selectedQueryExp; }
        }

        private void LoadTree()
        {
            AMCatalogTreeBuilder.BuildTree(this.catalogTree, this.catalogHandler.RootName,
                this.catalogHandler.GetCatalogList().list, this.queryHandler.GetQueryExpList().list);
            // Submit stays disabled after each rebuild until a query condition is selected again.
            this.btnSubmit.IsEnabled = false;
        }

        private void CatalogTree_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            RadTreeViewItem item = this.catalogTree.SelectedItem as RadTreeViewItem;
            this.btnSubmit.IsEnabled = item != null && item.Tag is QueryExp;
        }

        private void BtnCatalogSet_Click(object sender, RoutedEventArgs e)
        {
            AMCatalogMgrView catalogMgrView = new AMCatalogMgrView();
            // Rebuilds on every close, whatever the maintenance window's result, and reads both
            // catalogs and conditions again.
            catalogMgrView.ShowDialog((s, ex) => this.LoadTree(), this.catalogHandler);
        }

        private void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Submit is enabled only when the selected item's Tag is a QueryExp.
            this.selectedQueryExp = (this.catalogTree.SelectedItem as RadTreeViewItem).Tag as QueryExp;
            this.Close(true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel clears any earlier choice.
            this.selectedQueryExp = null;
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
