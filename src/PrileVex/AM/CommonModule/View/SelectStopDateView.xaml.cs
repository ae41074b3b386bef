/*
 * Confirmation window that shows what is about to be stopped and asks for a stop date no later
 * than today. SetHintInfo fills the three texts. OK validates the date, stores it without a time
 * part in SelectedStopDate and sets IsClickOk; the parent RadWindow's DialogResult also reports
 * the outcome.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Common;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 停用确认：列出要停用的项目并选择停用时间（不晚于今天）
    /// </summary>
    public partial class SelectStopDateView : UserControl
    {
        public SelectStopDateView()
        {
            InitializeComponent();
            this.timePicker.SelectedDate = DateTime.Today;
            // The picker starts on today and cannot show later days, but typed text can still name
            // another date, so OK checks again.
            this.timePicker.DisplayDateEnd = DateTime.Today;
        }

        public bool IsClickOk { get; private set; }

        public DateTime SelectedStopDate { get; private set; }

        /// <summary>
        /// 提示语、名称标签和要停用的名称
        /// </summary>
        public void SetHintInfo(string title, string label, string content)
        {
            this.lblTitle.Text = title;
            this.lblName.Text = label;
            this.lblContent.Text = content;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // The text check runs first and, together with the null check, ensures SelectedDate
            // has a value in the steps below.
            if (!StringUtil.IsValidDate(this.timePicker.DateTimeText) || this.timePicker.SelectedDate == null)
            {
                Dialogs.Prompt("请设置有效的停用时间");
                this.timePicker.Focus();
                return;
            }
            // Today itself is accepted and only later dates are refused; unlike the first check,
            // this one does not move focus.
            if (this.timePicker.SelectedDate.Value.Date > DateTime.Today)
            {
                Dialogs.Prompt("停用时间只可设置当前日期之前。");
                return;
            }
            this.SelectedStopDate = this.timePicker.SelectedDate.Value.Date;
            this.IsClickOk = true;
            this.Close(true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsClickOk = false;
            this.Close(false);
        }

        private void Close(bool result)
        {
            RadWindow window = RadWindow.GetParentRadWindow(this);
            window.DialogResult = result;
            window.Close();
        }
    }
}
