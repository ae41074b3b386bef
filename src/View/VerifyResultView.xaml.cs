/*
 * Shows verification results in a modal window where the user picks a list, boolean or numeric
 * presentation. The radio buttons show and hide grid rows, the icon style box and reverse check
 * box choose partition images, and each threshold box rewrites the description of the row below
 * it. Controls are found at run time by a name prefix plus a row number, so the XAML names must
 * keep that pattern for these lookups to succeed. The window exists only after ShowDialog has run,
 * and the OK and Cancel handlers depend on it.
 */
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
using PrileVex.AM.Rule.Helper;
using PrileVex.AM.Rule.View.Interface;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Dialog;

namespace PrileVex.AM.Rule.View
{
    public partial class VerifyResultView : UserControl, IVerifyResultView
    {
        /// <summary>
        /// Created by ShowDialog; the OK and Cancel handlers set its result and close it.
        /// </summary>
        RadWindow dialogWindow;
        IRuleController ruleController;

        #region 构造函数
        public VerifyResultView()
        {
            InitializeComponent();
        }
        #endregion

        #region 方法
        /// <summary>
        /// Each call builds a new window that hosts this control; the optional handler is attached
        /// to that window's Closed event.
        /// </summary>
        public void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController)
        {
            this.ruleController = ruleController;
            dialogWindow = new RadWindow();
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialogWindow.WindowState = WindowState.Normal;
            dialogWindow.CanClose = true;
            dialogWindow.ResizeMode = ResizeMode.CanResize;
            dialogWindow.Background = new SolidColorBrush(Colors.White);
            dialogWindow.Header = "查证结果";
            dialogWindow.Content = this;
            if (window_Closed != null)
            {
                dialogWindow.Closed += window_Closed;
            }
            dialogWindow.ShowDialog();
        }

        /// <summary>
        /// 第1行是布尔结果的描述，第2至7行是数值结果的图标样式和分段
        /// </summary>
        private void SetResultPanels(bool isBool, bool isNumberValue)
        {
            // Rows 0 and above 7 are left as they are; the list view passes false twice and so
            // hides both groups.
            foreach (UIElement child in LayoutRoot.Children)
            {
                int row = Grid.GetRow(child);
                if (row == 1)
                {
                    child.Visibility = isBool ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (row >= 2 && row <= 7)
                {
                    child.Visibility = isNumberValue ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 反向时第i行用第IconCount-i+1个图标，如3个图标时第1至3行为3、2、1
        /// </summary>
        private void SetImagesSource(PartitionIconStyle partitionIconStyle, Boolean isReverse)
        {
            // With no style selected, no image changes.
            if (partitionIconStyle == null)
            { return; }

            for (int i = 1; i <= partitionIconStyle.IconCount; i++)
            {
                // With reverse off and style Index 5, row 2 loads PartitionIcon2-5.png; only
                // images 1 to IconCount are updated, so any image beyond that keeps its earlier
                // source.
                int index = isReverse ? partitionIconStyle.IconCount - i + 1 : i;
                (this.FindName("image" + i.ToString()) as Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(String.Format("{0}{1}-{2}.png", "/images/AuditManagement/PartitionIcon/PartitionIcon", index, partitionIconStyle.Index), UriKind.Relative));
            }
        }

        /// <summary>
        /// 第N行的比较符和值是第N+1行的上限，写在第N+1行的说明中，如“当 &lt; 60 且”
        /// </summary>
        private void SetLabelText(int controlIndex)
        {
            int labelIndex = controlIndex + 1;

            RadComboBox cbbThan = this.FindName("cbbThan" + controlIndex.ToString()) as RadComboBox;
            RadNumericUpDown nudValue = this.FindName("nudValue" + controlIndex.ToString()) as RadNumericUpDown;
            TextBlock label = this.FindName("txtDisInfo" + labelIndex.ToString()) as TextBlock;

            // If any of the three controls is missing for this row, no label changes.
            if (cbbThan != null && nudValue != null && label != null)
            {
                // Selected index 0 means "<"; any other index means "<=".
                string than = cbbThan.SelectedIndex == 0 ? "<" : "<=";
                string and = String.Empty;
                // " 且" is added only when the label row is below the last one: with 3 icons, row 1
                // sets label 2 with " 且" and row 2 sets label 3 without it.
                if (labelIndex < (cbbICONStyle.SelectedItem as PartitionIconStyle).IconCount)
                {
                    and = " 且";
                }

                label.Text = String.Format("当 {0} {1}{2}", than, nudValue.Value.ToString(), and);
            }
        }

        /// <summary>
        /// 比较符框和数值框名称末位是所在的行号
        /// </summary>
        private static int RowOf(object sender)
        {
            string name = (sender as FrameworkElement).Name;
            // Only the last character is read, so rows 0 to 9 are supported; "cbbThan2" gives 2,
            // and a name not ending in a digit makes int.Parse throw.
            return int.Parse(name.Substring(name.Length - 1));
        }

        private void SetValueDesVisibility(Visibility visibility)
        {
            // The value descriptions are a fixed set of five, whatever the icon count.
            for (int i = 1; i <= 5; i++)
            {
                (this.FindName("txtValueDes" + i.ToString()) as UIElement).Visibility = visibility;
            }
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
            // DialogResult is set before closing so a Closed handler can tell OK from Cancel.
            dialogWindow.DialogResult = true;
            dialogWindow.Close();
        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            dialogWindow.DialogResult = false;
            dialogWindow.Close();
        }

        /// <summary>
        /// 列表视图选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbtnList_Checked(object sender, RoutedEventArgs e)
        {
            SetResultPanels(false, false);
        }

        /// <summary>
        /// 布尔视图选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbtnBool_Checked(object sender, RoutedEventArgs e)
        {
            SetResultPanels(true, false);
        }

        /// <summary>
        /// 数值视图选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbtnNumberValue_Checked(object sender, RoutedEventArgs e)
        {
            SetResultPanels(false, true);
        }

        /// <summary>
        /// 验证合法的数据反向验证选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkReverse_Checked(object sender, RoutedEventArgs e)
        {
            // Checking and unchecking both reload the images for the currently selected style.
            SetImagesSource(cbbICONStyle.SelectedItem as PartitionIconStyle, true);
        }

        /// <summary>
        /// 验证合法的数据反向验证取消选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkReverse_Unchecked(object sender, RoutedEventArgs e)
        {
            SetImagesSource(cbbICONStyle.SelectedItem as PartitionIconStyle, false);
        }

        /// <summary>
        /// 只显示图标选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkOnlyICON_Checked(object sender, RoutedEventArgs e)
        {
            SetValueDesVisibility(Visibility.Collapsed);
        }

        /// <summary>
        /// 只显示图标取消选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkOnlyICON_Unchecked(object sender, RoutedEventArgs e)
        {
            SetValueDesVisibility(Visibility.Visible);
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
            // The comparison box and the number box refresh the same label for their row.
            SetLabelText(RowOf(sender));
        }

        /// <summary>
        /// 数值框值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NudValue_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            SetLabelText(RowOf(sender));
        }
        #endregion
    }
}
