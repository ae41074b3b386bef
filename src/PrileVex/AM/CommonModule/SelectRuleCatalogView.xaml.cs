/*
 * Dialog for choosing a rule catalog from a tree built from the rule service's catalog tree. OK is
 * enabled only while ChoosableCatalog returns a catalog; in SelectRuleSceneCatalogMenu mode that
 * excludes nodes with child nodes. On OK the choice is stored in SelectedCatalog and the window
 * closes with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.CommonModule.View.Interface;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Helper;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule
{
    /// <summary>
    /// 选择规则分类；为规则选分类时（SelectRuleSceneCatalogMenu）只能选没有下级分类的分类
    /// </summary>
    public partial class SelectRuleCatalogView : UserControl, ISelectRuleCatalogView
    {
        /// <summary>
        /// Set on each ShowDialog call and read by ChoosableCatalog.
        /// </summary>
        private bool onlyRuleHolders;

        public SelectRuleCatalogView()
        {
            InitializeComponent();
        }

        public RuleCatalog SelectedCatalog { get; private set; }

        public void ShowDialog(EventHandler<WindowClosedEventArgs> closed, CatalogType type)
        {
            this.onlyRuleHolders = type == CatalogType.SelectRuleSceneCatalogMenu;
            RuleCatalogTreeItems.Build(this.tvCatalog, new RuleService().GetRuleCatalogTree());
            // Starts disabled; the selection handler enables it only for a choosable node.
            this.btnOK.IsEnabled = false;
            Dialogs.ShowModelDialog(this, "选择规则分类", closed);
        }

        /// <summary>
        /// 选中的节点可选时为其分类，否则为空
        /// </summary>
        private RuleCatalog ChoosableCatalog
        {
            get
            {
                RadTreeViewItem item = this.tvCatalog.SelectedItem as RadTreeViewItem;
                TreeNodeInfo node = item == null ? null : item.Tag as TreeNodeInfo;
                // Also null when the item's Tag is not a TreeNodeInfo or its data is not a
                // RuleCatalog.
                if (node == null || (this.onlyRuleHolders && node.childNodeList.list.Count > 0))
                {
                    return null;
                }
                return node.nodeData as RuleCatalog;
            }
        }

        private void TvCatalog_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.btnOK.IsEnabled = this.ChoosableCatalog != null;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Evaluated again at click time rather than taken from the last selection event.
            this.SelectedCatalog = this.ChoosableCatalog;
            this.Close(true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close(false);
        }

        private void Close(bool result)
        {
            RadWindow window = RadWindow.GetParentRadWindow(this);
            // The closed handler passed to ShowDialog tells OK from Cancel by this result.
            window.DialogResult = result;
            window.Close();
        }
    }
}
