/*
 * Shows a modal RadWindow for adding or editing one AskData record of the verification material
 * list. ShowDialog stores the record, the list and the edit state that ValidateInput later needs,
 * then opens a new window on each call with a title chosen by that state. OK closes with
 * DialogResult true only when the material name is non-empty and unique in the list. Cancel calls
 * CancelUpdate on the record and closes with false. The caller reacts through the Closed handler
 * it passes in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View
{
    /// <summary>
    /// 询证资料
    /// </summary>
    public partial class VerifyAskDataView : UserControl, IVerifyAskDataView
    {
        /// <summary>
        /// 对话框
        /// </summary>
        private RadWindow dialogWindow;

        /// <summary>
        /// 询证资料列表数据源
        /// </summary>
        private IBusinessDataSetObject<AskData> listVerifyAskData;

        /// <summary>
        /// 编辑状态
        /// </summary>
        private RuleEditState ruleEditState;
        /// <summary>
        /// The record edited in the dialog; in Modify state its askDataId identifies which list
        /// entry is exempt from the duplicate check.
        /// </summary>
        public AskData VerifyAskData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyAskDataView"/> class.
        /// </summary>
        public VerifyAskDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, RuleEditState ruleEditState, AskData verifyAskData, IBusinessDataSetObject<AskData> list)
        {
            this.VerifyAskData = verifyAskData;
            this.listVerifyAskData = list;
            this.ruleEditState = ruleEditState;

            this.dialogWindow = new RadWindow();
            this.dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.dialogWindow.WindowState = WindowState.Normal;
            this.dialogWindow.CanClose = true;
            this.dialogWindow.ResizeMode = ResizeMode.NoResize;
            this.dialogWindow.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

            // Add gets the new-material title; every other state gets the modify title.
            if (ruleEditState == RuleEditState.Add)
            {
                this.dialogWindow.Header = "新增询证资料";
            }
            else
            {
                this.dialogWindow.Header = "修改询证资料";
            }

            this.dialogWindow.Content = this;
            if (window_Closed != null)
            {
                this.dialogWindow.Closed += window_Closed;
            }

            this.dialogWindow.ShowDialog();
        }

        /// <summary>
        /// 处理点击确定按钮事件
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">事件参数</param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // A failed check leaves the window open so the user can correct the name.
            if (this.ValidateInput() == false)
            {
                return;
            }

            this.dialogWindow.DialogResult = true;
            this.dialogWindow.Close();
        }

        /// <summary>
        /// 验证输入的数据
        /// </summary>
        /// <returns>验证结果</returns>
        private bool ValidateInput()
        {
            string dataName = this.txtDataName.Text.Trim();

            if (string.IsNullOrEmpty(dataName))
            {
                this.txtDataName.Focus();

                Dialogs.Prompt("请输入资料名称。", null);

                return false;
            }

            // The trimmed name is compared with exact string equality against every entry's
            // dataName. In Modify state the record being edited is skipped, so keeping its own
            // name passes: with entries 1 "A" and 2 "B", editing id 1 as "A" is valid, while
            // renaming it to "B" is rejected.
            foreach (AskData item in this.listVerifyAskData.list)
            {
                if (this.ruleEditState == RuleEditState.Modify && this.VerifyAskData.askDataId == item.askDataId)
                {
                    continue;
                }

                if (item.dataName == dataName)
                {
                    this.txtDataName.Focus();

                    Dialogs.Prompt("资料名称存在重复，请修改。", null);
                    
                    return false;
                }
            }

            return true; ;
        }

        /// <summary>
        /// 处理点击取消按钮事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel skips validation; CancelUpdate is called on the record before the window
            // closes with false.
            this.VerifyAskData.CancelUpdate();
            this.dialogWindow.DialogResult = false;
            this.dialogWindow.Close();
        }
    }
}
