using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View.Interface;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Dialog;

namespace PrileVex.AM.Rule.View
{
    public partial class VerifyResultView : UserControl, IVerifyResultView
    {
        /// <summary>
        /// The window is created anew on every ShowDialog call and is kept here so the dialog's own
        /// handlers can reach it.
        /// </summary>
        RadWindow dialogWindow;
        /// <summary>
        /// Set only by ShowDialog; it stays null until then, so handlers must not rely on it before
        /// the dialog is shown.
        /// </summary>
        IRuleController ruleController;

        #region 构造函数
        public VerifyResultView()
        {
            InitializeComponent();
        }
        #endregion

        #region 方法
        /// <summary>
        /// Hosts this control inside a new modal RadWindow centered on screen. The caller's close
        /// handler, if given, is the only way it learns the dialog has closed.
        /// </summary>
        public void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController)
        {
            // Stored before the window is built, so it is already set when any handler runs.
            this.ruleController = ruleController;
            dialogWindow = new RadWindow();
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialogWindow.WindowState = WindowState.Normal;
            dialogWindow.CanClose = true;
            dialogWindow.ResizeMode = ResizeMode.CanResize;
            dialogWindow.Background = new SolidColorBrush(Colors.White);
            dialogWindow.Header = "查证结果";
            // The view becomes the window's content, so one instance should be shown in only one
            // window at a time.
            dialogWindow.Content = this;
            // A null handler is allowed; the dialog then opens with no close callback attached.
            if (window_Closed != null)
            {
                dialogWindow.Closed += window_Closed;
            }
            // Modal: the user cannot interact with the rest of the page until this window closes.
            dialogWindow.ShowDialog();
        }
        #endregion

        #region 事件
        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 列表视图选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbtnList_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 布尔视图选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbtnBool_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 数值视图选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbtnNumberValue_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 验证合法的数据反向验证选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkReverse_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 验证合法的数据反向验证取消选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkReverse_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 只显示图标选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkOnlyICON_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 只显示图标取消选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkOnlyICON_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 值选择按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Value_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 颜色选择按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Color_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 比较符选择框选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbbThan_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// 数值框值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NudValue_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {

        }
        #endregion
    }
}
