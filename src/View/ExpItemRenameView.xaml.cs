/*
 * Rename dialog content: it binds to the controller's view model, checks the entered display name
 * when OK is pressed, and closes its hosting RadWindow. IsClickOk records which button closed the
 * window.
 */
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View.Interface;
using System;
using System.Windows;
using System.Windows.Controls;
using PrileVex.Portal.Common.UnityModel.View;

namespace PrileVex.AM.Rule.View
{
    public partial class ExpItemRenameView : UserControl, IExpItemRenameView
    {
        private readonly IExpController controller;

        public ExpItemRenameView(IExpController expController)
            : base()
        {
            InitializeComponent();
            this.controller = expController;
            // The view model is the controller's own instance, so bindings in this view edit the
            // controller's data directly.
            this.ViewModel = controller.ViewModel;
            this.DataContext = ViewModel;
        }

        public IRuleViewModel ViewModel { get; set; }

        #region IExpItemRenameView 成员

        public bool IsClickOk { get; set; } 

        void IViewBase.Refresh()
        {

        }

        void IViewBase.SizeChange()
        {

        }

        #endregion

        #region 按钮事件

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            string name = this.txtExpItemShowName.Text.Trim();
            // Trim runs first, so a name of only spaces counts as empty: focus goes back to the
            // text box and the window stays open.
            if (string.IsNullOrEmpty(name))
            {
                this.txtExpItemShowName.Focus();
                Dialogs.Prompt("请输入显示名称。");
                return;
            }

            // Set before Close. Both button handlers require Parent to be a RadWindow, or the cast
            // throws.
            this.IsClickOk = true;
            ((RadWindow)this.Parent).Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsClickOk = false;
            ((RadWindow)this.Parent).Close();
        }
        #endregion
    }
}
