/*
 * Collects a stop date for a set of rules in a modal Telerik window that hosts this control.
 * ShowDialog builds the rule-name label, wraps the control in a new RadWindow and attaches the
 * caller's Closed handler. The OK and Cancel buttons then set that window's DialogResult and close
 * it. On OK, the chosen date is left in the window's Tag for the handler to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Common;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.View.Interface;

using Telerik.Windows;
using Telerik.Windows.Controls;
using System.Text;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View
{
    public partial class StopView : UserControl, IStopView
    {
        RadWindow dialogWindow;
        public StopView()
        {
            InitializeComponent();
            // Defaults to today; DisplayDateEnd keeps later calendar days out of the picker.
            this.timePicker.SelectedDate = DateTime.Today;
            this.timePicker.DisplayDateEnd = DateTime.Now;
        }

        public void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IBusinessDataSetObject<Models.Rule.Rule> ruleList)
        {
            var ruleName = new StringBuilder();
            // Four or fewer rules are all listed; five or more show the first three names plus the
            // total count.
            if (ruleList.list.Count < 5)
            {
                foreach (var item in ruleList.list)
                {
                    ruleName.AppendFormat("{0},\n", item.ruleName);
                }
            }
            else
            {
                ruleName.AppendFormat("{0},\n", ruleList.list[0].ruleName);
                ruleName.AppendFormat("{0},\n", ruleList.list[1].ruleName);
                ruleName.AppendFormat("{0},", ruleList.list[2].ruleName);
                ruleName.AppendFormat("等{0}个规则,\n", ruleList.list.Count);
            }
            // Strips the trailing comma and newline left by the last append, e.g. rules A and B
            // give "A,\nB,\n", which becomes "A,\nB".
            ruleName.Remove(ruleName.Length - 2, 2);
            this.lblRuleName.Text = ruleName.ToString();
            this.dialogWindow = new RadWindow();
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialogWindow.WindowState = WindowState.Normal;
            dialogWindow.CanClose = true;
            dialogWindow.ResizeMode = ResizeMode.CanResize;
            dialogWindow.Background = new SolidColorBrush(Colors.White);
            dialogWindow.Header = "停用";
            dialogWindow.Content = this;

            // The caller's handler learns the outcome through DialogResult and Tag.
            if (window_Closed != null)
                dialogWindow.Closed += window_Closed;
            dialogWindow.ShowDialog();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {

            if (!StringUtil.IsValidDate(timePicker.DateTimeText))
            {
                Dialogs.Prompt("请设置有效的停用时间");
                timePicker.Focus();
                return;
            }
            // The typed text can still parse to a future date, so the date is checked again here.
            if (this.timePicker.SelectedDate > DateTime.Today)
            {
                Dialogs.Prompt("停用时间只可设置当前日期之前。");
                return;
            }
            // Tag carries the validated date to the Closed handler.
            dialogWindow.Tag = Convert.ToDateTime(this.timePicker.SelectedDate);
            dialogWindow.DialogResult = true;
            dialogWindow.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            dialogWindow.DialogResult = false;
            dialogWindow.Close();
        }
    }
}
