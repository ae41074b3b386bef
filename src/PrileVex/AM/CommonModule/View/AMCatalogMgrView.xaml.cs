/*
 * Dialog for maintaining catalogs through an ICatalogHandler: add under the selected item, rename,
 * or delete after confirmation. Each change is saved through the handler at once and mirrored into
 * the tree in place, without reloading. The text box both shows the selected catalog's name and
 * takes input. CheckName rejects empty names and names already used by a sibling. isChanged
 * records whether any save or delete succeeded and becomes the DialogResult on close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Guid;
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 查询条件分类维护
    /// </summary>
    public partial class AMCatalogMgrView : UserControl
    {
        /// <summary>
        /// Set by ShowDialog; the button handlers use it, so ShowDialog must be called first.
        /// </summary>
        private ICatalogHandler handler;

        /// <summary>
        /// 是否新增、重命名或删除过分类
        /// </summary>
        private bool isChanged;

        public AMCatalogMgrView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 打开分类维护窗口；关闭时 DialogResult 为是否改动过分类
        /// </summary>
        public void ShowDialog(EventHandler<WindowClosedEventArgs> closed, ICatalogHandler catalogHandler)
        {
            this.handler = catalogHandler;
            // An empty query-condition array leaves only catalog items in the tree.
            AMCatalogTreeBuilder.BuildTree(this.catalogTree, catalogHandler.RootName, catalogHandler.GetCatalogList().list, new QueryExp[0]);
            this.SetButtonState();
            Dialogs.ShowModelDialog(this, "分类维护", closed);
        }

        private RadTreeViewItem SelectedItem
        {
            get { return this.catalogTree.SelectedItem as RadTreeViewItem; }
        }

        private void CatalogTree_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            AMCatalog catalog = this.SelectedItem == null ? null : this.SelectedItem.Tag as AMCatalog;
            // Filling the box with the selected name lets a rename start from the current name.
            this.txtCatalogName.Text = catalog == null ? string.Empty : catalog.catalogName;
            this.SetButtonState();
        }

        /// <summary>
        /// 根节点下只能新增；分类可新增下级、重命名、删除
        /// </summary>
        private void SetButtonState()
        {
            bool isCatalog = this.SelectedItem != null && this.SelectedItem.Tag is AMCatalog;
            // Add works on any selected item, including one whose Tag is not an AMCatalog; rename
            // and delete need a catalog item.
            this.btnAdd.IsEnabled = this.SelectedItem != null;
            this.btnRename.IsEnabled = isCatalog;
            this.btnDel.IsEnabled = isCatalog;
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            RadTreeViewItem parentItem = this.SelectedItem;
            string name = this.CheckName(parentItem, null);
            if (name == null)
            {
                return;
            }

            // Adding under an item without an AMCatalog tag gives an empty levelCode; under a
            // catalog, levelCode is that catalog's catalogId.
            AMCatalog parent = parentItem.Tag as AMCatalog;
            AMCatalog catalog = new AMCatalog
            {
                catalogId = GuidMaker.NewGuid(),
                catalogName = name,
                levelCode = parent == null ? string.Empty : parent.catalogId,
                dcCode = SystemContextProxy.Instance.CompId,
                xtdwId = SystemContextProxy.Instance.UnitCode
            };
            // Marked New before saving, as rename marks Update; the change log is merged only
            // after SaveCatalog returns.
            catalog.bod.state = BOState.New;
            this.handler.SaveCatalog(catalog);
            catalog.MergeChangeLog();
            this.isChanged = true;

            RadTreeViewItem item = AMCatalogTreeBuilder.MakeItem(catalog, name);
            parentItem.Items.Add(item);
            parentItem.IsExpanded = true;
            // Selecting the new item fires the selection handler, which refills the text box and
            // button states.
            this.catalogTree.SelectedItem = item;
        }

        private void BtnRename_Click(object sender, RoutedEventArgs e)
        {
            RadTreeViewItem item = this.SelectedItem;
            AMCatalog catalog = item.Tag as AMCatalog;
            string name = this.CheckName(item.ParentItem, item);
            // Passing the item itself to CheckName keeps its own name from counting as a
            // duplicate; an unchanged name saves nothing and leaves isChanged as it was.
            if (name == null || name == catalog.catalogName)
            {
                return;
            }

            catalog.catalogName = name;
            catalog.bod.state = BOState.Update;
            this.handler.SaveCatalog(catalog);
            catalog.MergeChangeLog();
            this.isChanged = true;
            item.Header = name;
        }

        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            RadTreeViewItem item = this.SelectedItem;
            AMCatalog catalog = item.Tag as AMCatalog;
            Dialogs.Confirm("确定要删除分类[" + catalog.catalogName + "]吗？", (s, ex) =>
            {
                // Only a confirmed dialog deletes; any other result returns without a change.
                if (ex.DialogResult != true)
                {
                    return;
                }

                string message = this.handler.DeleteCatalog(catalog);
                // A non-empty message means the delete failed; the tree and isChanged stay as they
                // were.
                if (!string.IsNullOrEmpty(message))
                {
                    Dialogs.Prompt("删除分类失败：" + message);
                    return;
                }

                this.isChanged = true;
                RadTreeViewItem parentItem = item.ParentItem;
                parentItem.Items.Remove(item);
                // Selecting the parent refreshes the text box and buttons after the item is gone.
                this.catalogTree.SelectedItem = parentItem;
            });
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            RadWindow window = RadWindow.GetParentRadWindow(this);
            window.DialogResult = this.isChanged;
            window.Close();
        }

        /// <summary>
        /// 输入的分类名称；为空或与同级分类重名时提示并返回 null
        /// </summary>
        private string CheckName(RadTreeViewItem parentItem, RadTreeViewItem self)
        {
            // The name is trimmed, so surrounding spaces are ignored; the sibling check is an
            // exact, case-sensitive string match.
            string name = this.txtCatalogName.Text.Trim();
            if (name.Length == 0)
            {
                Dialogs.Prompt("请输入分类名称。");
                return null;
            }

            // Only direct children of parentItem are compared, so the same name may appear under
            // other parents.
            foreach (object child in parentItem.Items)
            {
                RadTreeViewItem childItem = child as RadTreeViewItem;
                AMCatalog sibling = childItem.Tag as AMCatalog;
                if (childItem != self && sibling != null && sibling.catalogName == name)
                {
                    Dialogs.Prompt("同级分类中已存在该名称，请重新输入。");
                    return null;
                }
            }
            return name;
        }
    }
}
