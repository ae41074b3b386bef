/*
 * Runs a dialog where the user marks nodes in a tree and confirms a batch issue of rules. The view
 * creates its own view model and gives that same instance to a BatchDownController, so the
 * controller's loading and node-state changes reach the controls through the DataContext.
 * IsClickOk records whether the OK path succeeded before the parent RadWindow closed.
 */
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View.Interface;
using Telerik.Windows.Controls;
using PrileVex.AM.Models.CustomModels;

namespace PrileVex.AM.Rule.View
{
    /// <summary>
    /// 规则批量下发View
    /// </summary>
    public partial class BatchDownView : UserControl,IBatchDownView
    {
        /// <summary>
        /// Every user action in this view goes through this controller, which shares the view's
        /// view model.
        /// </summary>
        private IBatchDownController controller;

        public BatchDownView()
        {
            InitializeComponent();
            ViewModel = new BatchDownViewModel();
            // The controller gets the view model before LoadBusinessObject runs, so it works on
            // the same object that becomes the DataContext.
            controller = new BatchDownController() { ViewModel = this.ViewModel };
            IsClickOk = false;//未点击确定下发按钮
            controller.LoadBusinessObject(null);
            DataContext = this.ViewModel;
        }

        /// <summary>
        /// Becomes true only when BatchDown succeeds in BtnOK_Click; the constructor and the Cancel
        /// button set it to false.
        /// </summary>
        public bool IsClickOk { get; set; }

        public IBatchDownViewModel ViewModel { get; set; }
        #region Implementation of IViewBase

        public void Refresh()
        {
        }

        public void SizeChange()
        {

        }

        #endregion


        //图片的单击事件
        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var node = ((sender as Image).Parent as StackPanel).DataContext as TreeNodeInfo;
            // Clicking toggles between selected and nonSelected only. A node in any other state
            // ignores the click.
            if (node.SelectState == SelectStateType.selected)
                controller.SetNodeState(node, SelectStateType.nonSelected);
            else if (node.SelectState == SelectStateType.nonSelected)
                controller.SetNodeState(node, SelectStateType.selected);
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // A false result keeps the window open and prompts the user to choose what to issue.
            if (controller.BatchDown())
            {
                IsClickOk = true;
                (this.Parent as RadWindow).Close();
            }
            else
                Dialogs.Prompt("请选择下发内容。");
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsClickOk = false;
            (this.Parent as RadWindow).Close();
        }

        private void TvAudit_Loaded(object sender, RoutedEventArgs e)
        {
            // The outer deferred call runs after Loaded returns and forces a layout pass so item
            // containers are generated. The inner call is queued again so that
            // ContainerFromIndex(0) runs after that pass. If the first item still has no
            // container, nothing is expanded.
            Dispatcher.BeginInvoke(()=>
            {
                tvAudit.UpdateLayout();
                Dispatcher.BeginInvoke(() =>
                {
                    var container = tvAudit.ItemContainerGenerator.ContainerFromIndex(0) as Telerik.Windows.Controls.RadTreeViewItem;
                    if (container != null)
                        container.IsExpanded = true;
                });
            });
        }
    }
}
