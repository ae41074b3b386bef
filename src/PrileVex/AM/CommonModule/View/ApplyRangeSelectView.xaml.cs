/*
 * Lists apply ranges from the rule service, either for picking one or just for viewing. The OK
 * button shows only when IsSelectRange is true and IsSee is false. Both setters run SetState
 * again, so the flags can be set in any order. A pick is confirmed by OK or a double-click and
 * read through IsClickOK and GetSelectedApplyRange.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 适用范围列表；选择时以确定取回所选范围，查看时只列出
    /// </summary>
    public partial class ApplyRangeSelectView : UserControl
    {
        private bool isSelectRange;
        private bool isSee;

        public ApplyRangeSelectView()
        {
            InitializeComponent();
            // Loaded once, when the control is constructed.
            this.lstRange.ItemsSource = new RuleService().GetApplyRangeList().list;
            // Both flags start false, so OK is hidden until IsSelectRange is set.
            this.SetState();
        }

        /// <summary>
        /// 是否从列表选择范围
        /// </summary>
        public bool IsSelectRange
        {
            get { return this.isSelectRange; }
            set
            {
                this.isSelectRange = value;
                this.SetState();
            }
        }

        /// <summary>
        /// 是否只查看
        /// </summary>
        public bool IsSee
        {
            get { return this.isSee; }
            set
            {
                this.isSee = value;
                this.SetState();
            }
        }

        public bool IsClickOK { get; private set; }

        public ApplyRange GetSelectedApplyRange()
        {
            // Returns whatever is selected now, confirmed or not; check IsClickOK first.
            return this.lstRange.SelectedItem as ApplyRange;
        }

        private bool CanSelect
        {
            get { return this.isSelectRange && !this.isSee; }
        }

        private void SetState()
        {
            this.btnOK.Visibility = this.CanSelect ? Visibility.Visible : Visibility.Collapsed;
        }

        private void LstRange_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click acts as OK only in pick mode and only with an item selected.
            if (this.CanSelect && this.lstRange.SelectedItem != null)
            {
                this.BtnOK_Click(sender, e);
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // OK stays enabled without a selection, so the check happens here.
            if (this.lstRange.SelectedItem == null)
            {
                Dialogs.Prompt("请选择适用范围。");
                return;
            }
            this.IsClickOK = true;
            this.Close(true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsClickOK = false;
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
