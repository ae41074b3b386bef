/*
 * Dialog that edits the rule catalog tree: it adds a catalog under the selected node, and renames
 * or deletes the selected catalog. After each successful service call it rebuilds the whole tree
 * through RuleCatalogTreeItems and reselects the affected node. ShowDialog loads the tree before
 * the window opens. Each change sets the parent window's DialogResult to true, so the caller's
 * closed handler can tell that something was saved.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Guid;
using PrileVex.AM.CommonModule.View.Interface;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Interface;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 规则分类管理：新增下级分类、重命名、删除空分类
    /// </summary>
    public partial class RuleCatalogManageView : UserControl, IRuleCatalogManageView
    {
        private readonly IRuleService ruleService = new RuleService();

        public RuleCatalogManageView()
        {
            InitializeComponent();
        }

        public void ShowDialog(EventHandler<WindowClosedEventArgs> closed, CatalogType type)
        {
            if (type != CatalogType.Rule)
            {
                throw new NotSupportedException("只管理规则分类：" + type);
            }
            this.LoadTree(null);
            Dialogs.ShowModelDialog(this, "规则分类管理", closed);
        }

        private RadTreeViewItem SelectedItem
        {
            get { return this.tvCatalog.SelectedItem as RadTreeViewItem; }
        }

        private RuleCatalog SelectedCatalog
        {
            get
            {
                // The root item carries no Tag, so selecting it yields null here, which the
                // buttons treat as "no catalog".
                TreeNodeInfo node = this.SelectedItem == null ? null : this.SelectedItem.Tag as TreeNodeInfo;
                return node == null ? null : node.nodeData as RuleCatalog;
            }
        }

        /// <summary>
        /// 重读分类树并选中该分类，为空时选中根节点
        /// </summary>
        private void LoadTree(string catalogId)
        {
            // Build clears and refills the tree from a fresh server read, so items selected before
            // the call no longer exist; Find then looks the id up among the new items.
            RadTreeViewItem root = RuleCatalogTreeItems.Build(this.tvCatalog, this.ruleService.GetRuleCatalogTree());
            // When Find returns null the root is selected, so Add stays usable after any reload.
            this.tvCatalog.SelectedItem = RuleCatalogTreeItems.Find(this.tvCatalog, catalogId) ?? root;
            this.SetButtonState();
        }

        private void TvCatalog_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            RuleCatalog catalog = this.SelectedCatalog;
            // The name box follows the selection and is the input for both Add and Rename.
            this.txtCatalogName.Text = catalog == null ? string.Empty : catalog.catalogName;
            this.SetButtonState();
        }

        /// <summary>
        /// 根节点下只能新增顶级分类；分类可新增下级、重命名、删除
        /// </summary>
        private void SetButtonState()
        {
            bool isCatalog = this.SelectedCatalog != null;
            // Add needs only some selected item: with the root selected the parent id is null and
            // the new catalog is top-level.
            this.btnAdd.IsEnabled = this.SelectedItem != null;
            this.btnRename.IsEnabled = isCatalog;
            this.btnDelete.IsEnabled = isCatalog;
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            RuleCatalog parent = this.SelectedCatalog;
            RuleCatalog catalog = new RuleCatalog();
            catalog.catalogId = GuidMaker.NewGuid();
            catalog.catalogName = this.txtCatalogName.Text;
            this.Save(catalog, parent == null ? null : parent.catalogId);
        }

        private void BtnRename_Click(object sender, RoutedEventArgs e)
        {
            // Works on a clone, so the selected catalog keeps its old name if the save is refused.
            // A name that is unchanged after trimming returns without calling the service.
            RuleCatalog catalog = (RuleCatalog)this.SelectedCatalog.Clone();
            if (catalog.catalogName == this.txtCatalogName.Text.Trim())
            {
                return;
            }
            catalog.catalogName = this.txtCatalogName.Text;
            this.Save(catalog, null);
        }

        private void Save(RuleCatalog catalog, string parentId)
        {
            // A non-empty message means the service refused the save: it is shown, and the tree
            // and DialogResult are left as they were.
            string message = this.ruleService.SaveRuleCatalog(catalog, parentId);
            if (!string.IsNullOrEmpty(message))
            {
                Dialogs.Prompt(message);
                return;
            }
            this.MarkChanged();
            // Reselects by the saved catalog's id, so after Add the new child is selected and
            // after Rename the renamed node is.
            this.LoadTree(catalog.catalogId);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            RuleCatalog catalog = this.SelectedCatalog;
            // The parent is read before the confirm dialog so that the reload after deletion can
            // select it; a null Parent passes null to LoadTree.
            TreeNodeInfo parentNode = ((TreeNodeInfo)this.SelectedItem.Tag).Parent;
            Dialogs.Confirm(string.Format("确定要删除分类“{0}”吗？", catalog.catalogName), delegate(object o, WindowClosedEventArgs args)
            {
                // Anything but an explicit OK, including just closing the confirm, leaves the
                // catalog in place.
                if (args.DialogResult != true)
                {
                    return;
                }
                string message = this.ruleService.DeleteRuleCatalog(catalog.catalogId);
                if (!string.IsNullOrEmpty(message))
                {
                    Dialogs.Prompt(message);
                    return;
                }
                this.MarkChanged();
                this.LoadTree(parentNode == null ? null : parentNode.id);
            });
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching DialogResult, so it stays true if MarkChanged ran earlier
            // while the dialog was open.
            RadWindow.GetParentRadWindow(this).Close();
        }

        /// <summary>
        /// 有改动后无论怎样关闭，窗口都以 DialogResult 为 true 关闭
        /// </summary>
        private void MarkChanged()
        {
            RadWindow.GetParentRadWindow(this).DialogResult = true;
        }
    }
}
