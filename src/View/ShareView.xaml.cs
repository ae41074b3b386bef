using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View
{
    public partial class ShareView : UserControl
    {
        #region 类变量
        /// <summary>
        /// 控制器
        /// </summary>
        IShareController controller;
        #endregion

        #region 类字段
        /// <summary>
        /// 判断是否点击了确定按钮
        /// </summary>
        private bool isClickOk;

        /// <summary>
        /// ViewModel
        /// </summary>
        private ShareViewModel viewModel;
        #endregion

        #region 构造函数
        /// <summary>
        /// The view builds its own view model and controller, so callers only create the view and
        /// read IsClickOk after the window closes.
        /// </summary>
        public ShareView()
        {
            InitializeComponent();
            ViewModel = new ShareViewModel();

            // The controller must get the view model before LoadBusinessObject runs, because
            // loading fills that same instance.
            controller = new ShareController();
            controller.ViewModel = ViewModel;

            //初始化
            IsClickOk = false;

            // Loaded with no completion callback, so the tree fills in through its bindings
            // whenever the data arrives.
            controller.LoadBusinessObject(null);
            // The DataContext is set last; the tree binds to TreeNodeInfoList.list on this view
            // model.
            this.DataContext = ViewModel;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 判断是否点击了确定按钮
        /// </summary>
        /// <value>The is click ok.</value>
        public bool IsClickOk
        {
            get { return isClickOk; }
            set { isClickOk = value; }
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        /// <value>The view model.</value>
        public ShareViewModel ViewModel
        {
            get { return viewModel; }
            set { viewModel = value; }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 修改选择状态
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Assumes the image sits directly inside the item template's StackPanel, whose
            // DataContext is the tree node.
            StackPanel stackPanel = ((Image)sender).Parent as StackPanel;
            TreeNodeInfo node = stackPanel.DataContext as TreeNodeInfo;

            // Only selected and nonSelected toggle; a node in any other state is left unchanged
            // when clicked.
            if (node.SelectState == SelectStateType.nonSelected)
            {
                controller.SetNodeState(node, SelectStateType.selected);
            }
            else if (node.SelectState == SelectStateType.selected)
            {
                controller.SetNodeState(node, SelectStateType.nonSelected);
            }
        }

        /// <summary>
        /// Tree绑定数据完成后展开第一个节点.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void TvAudit_Loaded(object sender, RoutedEventArgs e)
        {
            //延迟获取可以避免明显的混乱效果。
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The first dispatch waits for the tree to finish binding. UpdateLayout then
                // forces item containers to exist before the inner dispatch asks for them.
                this.tvAudit.UpdateLayout();
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //第一个节点不是默认展开的，用代码设置为默认展开。
                    RadTreeViewItem item = this.tvAudit.ItemContainerGenerator.ContainerFromIndex(0) as RadTreeViewItem;
                    // The container can still be null when the tree is empty or not yet generated;
                    // the expansion is then skipped.
                    if (item != null)
                    {
                        item.IsExpanded = true;
                    }
                }));
            }));
        }

        /// <summary>
        /// 确定按钮点击事件.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only when the controller reports that something was shared;
            // otherwise it stays open with a prompt.
            if (controller.ShareSelection() == true)
            {
                this.IsClickOk = true;
                // The view must be the direct content of a RadWindow, or this cast throws.
                RadWindow window = (RadWindow)this.Parent;
                window.Close();
            }
            else
            {
                PrileVex.AM.Common.Dialog.Dialogs.Prompt("请选择共享的内容。", null);
            }
        }

        /// <summary>
        /// 取消按钮点击事件.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Reset so that a cancel after an earlier attempt still reports false to the caller.
            IsClickOk = false;
            RadWindow window = (RadWindow)this.Parent;
            window.Close();
        }
        #endregion
    }
}
