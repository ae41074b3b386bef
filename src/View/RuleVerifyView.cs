/*
 * Edits one RuleVerify of a rule in a dialog: its name, content and result type, its ask data,
 * and, for numeric results, up to five banded value rows. Each band row has an icon, a comparison,
 * a bound, a comment, a doubt flag and a color. The constructor takes the controller's view model
 * as data context, locks controls by the verify's state and reloads saved bands into the rows. Row
 * controls are found by name, as a prefix plus a row number from 1 to 5, so every helper depends
 * on that naming scheme in the layout. OK runs the name, content and band checks in that order,
 * and the band check writes the rebuilt bands into the current verify before the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.Common;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.View;
using PrileVex.AM.Rule.Helper;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View
{
    public partial class RuleVerifyView : UserControl, IRuleVerifyView, IViewBase
    {
        /// <summary>
        /// Name prefixes of the per-row controls. Adding a row number from 1 to 5 gives the name
        /// that FindName looks up, so PrefixCombo with 3 gives "cmbThan3". The label prefix is
        /// offset by one: the combo and value of row n write the label of row n+1.
        /// </summary>
        private const String PrefixImage = "image";
        private const String PrefixLabel = "lblValueComment";
        private const String PrefixCombo = "cmbThan";
        private const String PrefixTextValue = "txtValue";
        private const String PrefixButtonValue = "btnValue";
        private const String PrefixTextValueComment = "txtValueComment";
        private const String PrefixCheck = "chkIsDoubt";
        private const String PrefixButtonColor = "btnColor";

        /// <summary>
        /// See makes the dialog read-only in the WindowType setter; Manager leaves the controls as
        /// the layout and SetControlState left them.
        /// </summary>
        public enum RuleVerifyViewWindowType
        {
            See,
            Manager
        }

        /// <summary>
        /// The controller supplies the view model and does the ask data add, modify and delete.
        /// </summary>
        IVerifyController verifyController;
        RuleVerifyViewWindowType windowType = RuleVerifyViewWindowType.See;
        Boolean _isClickOk;
        IRuleViewModel _ruleViewModel;

        public RuleVerifyViewWindowType WindowType
        {
            get { return windowType; }
            // Only See changes anything: it disables or makes read-only every editing control and
            // hides add, modify, delete and OK. Setting Manager afterwards does not undo this, so
            // the view stays locked.
            set
            {
                windowType = value;
                switch (windowType)
                {
                    case RuleVerifyViewWindowType.See:
                        txtVerifyName.IsReadOnly = true;
                        txtVerifyContent.IsReadOnly = true;
                        btnAdd.Visibility = System.Windows.Visibility.Collapsed;
                        btnModify.Visibility = System.Windows.Visibility.Collapsed;
                        btnDelete.Visibility = System.Windows.Visibility.Collapsed;
                        cmbResultType.IsEnabled = false;
                        cmbIconStyle.IsEnabled = false;
                        chkReverseIconOrder.IsEnabled = false;
                        chkShowIconOnly.IsEnabled = false;
                        cmbThan1.IsEnabled = false;
                        txtValue1.IsEnabled = false;
                        btnValue1.IsEnabled = false;
                        txtValueComment1.IsEnabled = false;
                        chkIsDoubt1.IsEnabled = false;
                        btnColor1.IsEnabled = false;
                        cmbThan2.IsEnabled = false;
                        txtValue2.IsEnabled = false;
                        btnValue2.IsEnabled = false;
                        txtValueComment2.IsEnabled = false;
                        chkIsDoubt2.IsEnabled = false;
                        btnColor2.IsEnabled = false;
                        cmbThan3.IsEnabled = false;
                        txtValue3.IsEnabled = false;
                        btnValue3.IsEnabled = false;
                        txtValueComment3.IsEnabled = false;
                        chkIsDoubt3.IsEnabled = false;
                        btnColor3.IsEnabled = false;
                        cmbThan4.IsEnabled = false;
                        txtValue4.IsEnabled = false;
                        btnValue4.IsEnabled = false;
                        txtValueComment4.IsEnabled = false;
                        chkIsDoubt4.IsEnabled = false;
                        btnColor4.IsEnabled = false;
                        txtValueComment5.IsEnabled = false;
                        chkIsDoubt5.IsEnabled = false;
                        btnColor5.IsEnabled = false;
                        txtOk.IsReadOnly = true;
                        txtNotOk.IsReadOnly = true;
                        btnOkIsDoubt.IsEnabled = false;
                        btnNotOkIsDoubt.IsEnabled = false;
                        btnOK.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Set true only by OK after all three checks pass, and set false by Cancel, in both cases
        /// before the window closes.
        /// </summary>
        public Boolean IsClickOk
        {
            get { return _isClickOk; }
            set
                { _isClickOk = value; }
        }

        public IRuleViewModel ViewModel
        {
            get { return _ruleViewModel; }
            set { _ruleViewModel = value; }
        }

        void IViewBase.Refresh()
        {
        }

        void IViewBase.SizeChange()
        {
        }

        /// <summary>
        /// Maps the interface's Name onto the element's own Name.
        /// </summary>
        String IViewBase.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        public RuleVerifyView(IVerifyController theVerifyController)
        {
            InitializeComponent();

            verifyController = theVerifyController;

            // Starts on the first result type and icon style so the panels and row visibility are
            // set before any saved data is read. RestorePartitionInfo below may then switch both.
            cmbResultType.SelectedIndex = 0;
            SetResultType(cmbResultType.SelectedIndex);

            cmbIconStyle.SelectedIndex = 0;
            SetPartitionIconStyle(cmbIconStyle.SelectedItem as PartitionIconStyle);

            // ViewModel must be set before SetControlState and RestorePartitionInfo, because both
            // read CurrentEditRuleVerify.
            ViewModel = verifyController.ViewModel;
            this.DataContext = ViewModel;
            SetControlState();

            RestorePartitionInfo();
        }

        #region 事件

        /// <summary>
        /// Color.ToString gives the "#AARRGGBB" form, which StringToColor reads back, so saved
        /// colors round-trip.
        /// </summary>
        private static string ColorToString(Color color)
        {
            return color.ToString();
        }
        /// <summary>
        /// 将一个字符转换为一位的十六进制值
        /// </summary>
        private static int ConvertHexDigit(char val)
        {
            // '7' gives 7 and 'c' or 'C' gives 12. Any other character throws, and StringToColor
            // turns that into its own error.
            if (val <= '9' && val >= '0')
                return (val - '0');
            else if (val >= 'a' && val <= 'f')
                return (val - 'a') + 10;
            else if (val >= 'A' && val <= 'F')
                return (val - 'A') + 10;
            else
                throw new Exception(val + "不是一个有效的十六进制字符。");
        }

        /// <summary>
        /// 将一个由HTML颜色值字符串（如：#FF00FF00）转换为颜色对象
        /// </summary>
        /// <param name="color">HTML颜色值字符串</param>
        /// <returns>颜色对象</returns>
        private static Color StringToColor(string color)
        {
            // Characters 1 to 8 are read as four hex pairs in the order A, R, G, B, and index 0 is
            // skipped. "#FF00FF00" gives A 255, R 0, G 255, B 0. A string shorter than nine
            // characters, or one with a bad digit, ends in the catch, which rethrows with the
            // whole input in the message. Characters after index 8 are ignored.
            try
            {
                byte a = (byte)(ConvertHexDigit(color[1]) * 16 + ConvertHexDigit(color[2]));
                byte r = (byte)(ConvertHexDigit(color[3]) * 16 + ConvertHexDigit(color[4]));
                byte g = (byte)(ConvertHexDigit(color[5]) * 16 + ConvertHexDigit(color[6]));
                byte b = (byte)(ConvertHexDigit(color[7]) * 16 + ConvertHexDigit(color[8]));
                return Color.FromArgb(a, r, g, b);
            }
            catch (Exception)
            {
                throw new Exception(string.Format("无效的颜色值 {0}", color));
            }
        }



        /// <summary>
        /// The checks short-circuit in this order. The band check runs last, so the verify's band
        /// list is replaced only after the name and content have passed.
        /// </summary>
        void BtnOK_Click(Object sender, RoutedEventArgs e)
        {
            if (this.ValidateVerifyName() == false
                || this.ValidateVerifyContent() == false
                || this.ValidateVerifyValueSignList() == false)
            { return; }

            // Set before Close, so IsClickOk already holds the outcome when the hosting RadWindow
            // shuts.
            IsClickOk = true;
            (this.Parent as RadWindow).Close();
        }

        void BtnCancel_Click(Object sender, RoutedEventArgs e)
        {
            IsClickOk = false;
            (this.Parent as RadWindow).Close();
        }

        /// <summary>
        /// Modify and delete follow the grid selection, and both turn off when nothing is selected.
        /// </summary>
        private void GridInfo_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            btnModify.IsEnabled = gridInfo.SelectedItem == null ? false : true;
            btnDelete.IsEnabled = gridInfo.SelectedItem == null ? false : true;
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // When the selected tree node holds a Rule, the state change is skipped. Otherwise a
            // rule that is not New is marked Edit so its state reflects the ask data change, while
            // a New rule stays New. Modify and delete repeat the same step.
            Boolean isUnNewSaveRule = ViewModel.CurrentTreeNodeInfo.nodeData is PrileVex.AM.Models.Rule.Rule;
            if (!isUnNewSaveRule && ViewModel.CurrentEditRule.bod.state != RIA.Base.BO.BOState.New)
            {
                ViewModel.CurrentEditRule.bod.state = RIA.Base.BO.BOState.Edit;
            }

            // The controller does the add; this handler only keeps the rule state in step.
            verifyController.AddAskData();
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            // A null selection stops here with a prompt to pick an ask data row.
            if (gridInfo.SelectedItem == null)
            {
                Dialogs.Prompt("请选择询证资料。");
                return;
            }

            Boolean isUnNewSaveRule = ViewModel.CurrentTreeNodeInfo.nodeData is PrileVex.AM.Models.Rule.Rule;
            if (!isUnNewSaveRule && ViewModel.CurrentEditRule.bod.state != RIA.Base.BO.BOState.New)
            {
                ViewModel.CurrentEditRule.bod.state = RIA.Base.BO.BOState.Edit;
            }

            // The controller gets both the current verify and the selected row cast to AskData.
            verifyController.ModifyAskData(ViewModel.CurrentEditRuleVerify, gridInfo.SelectedItem as AskData);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (gridInfo.SelectedItem == null)
            {
                Dialogs.Prompt("请选择询证资料。");
                return;
            }

            Boolean isUnNewSaveRule = ViewModel.CurrentTreeNodeInfo.nodeData is PrileVex.AM.Models.Rule.Rule;
            if (!isUnNewSaveRule && ViewModel.CurrentEditRule.bod.state != RIA.Base.BO.BOState.New)
            {
                ViewModel.CurrentEditRule.bod.state = RIA.Base.BO.BOState.Edit;
            }
            verifyController.DeleteAskData(ViewModel.CurrentEditRuleVerify, gridInfo.SelectedItem as AskData);
        }

        /// <summary>
        /// Switches which result panel shows, then closes the drop-down.
        /// </summary>
        private void CmbResultType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SetResultType(cmbResultType.SelectedIndex);
            cmbResultType.IsDropDownOpen = false;
        }

        private void CmbIconStyle_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The null checks cover selection events raised while the combo is not set up or has
            // no selection.
            if (this.cmbIconStyle == null || this.cmbIconStyle.SelectedItem == null)
            { return; }

            SetPartitionIconStyle(this.cmbIconStyle.SelectedItem as PartitionIconStyle);
        }

        private void BtnValue_Click(object sender, RoutedEventArgs e)
        {

        }

        private void CmbThan_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Each row's combo and value box carry their row number in Tag, such as "2", and a
            // change refreshes the label of the row below. A Tag that is not an integer makes
            // int.Parse throw.
            if (sender is FrameworkElement && (sender as FrameworkElement).Tag != null)
            {
                SetLabelText(int.Parse((sender as FrameworkElement).Tag.ToString()));
            }
        }

        private void TxtValue_Changed(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            // Uses the same Tag rule as the combo handler, so the new value shows up in the next
            // row's label.
            if (sender is FrameworkElement && (sender as FrameworkElement).Tag != null)
            {
                SetLabelText(int.Parse((sender as FrameworkElement).Tag.ToString()));
            }
        }

        private void ChkReverseIconOrder_Checked(object sender, RoutedEventArgs e)
        {
            // Reassigns the icons with the new checkbox state; a null IsChecked counts as not
            // reversed.
            PartitionIconStyle partitionIconStyle = cmbIconStyle.SelectedItem as PartitionIconStyle;

            SetImagesSource(partitionIconStyle
                , chkReverseIconOrder.IsChecked.HasValue && chkReverseIconOrder.IsChecked.Value);
        }
        #endregion
        #region 方法

        /// <summary>
        /// 设置控件状态
        /// </summary>
        void SetControlState()
        {
            // A stopped or already-down verify makes the name, content, result type, OK and the
            // ask data buttons read-only or disabled.
            RuleVerify currRuleVerify = ViewModel.CurrentEditRuleVerify;

            // 文本
            txtVerifyName.IsReadOnly = currRuleVerify.isStop || currRuleVerify.isAlreadyDown;
            txtVerifyContent.IsReadOnly = currRuleVerify.isStop || currRuleVerify.isAlreadyDown;

            // 结果类型表达式添加后不让修改了
            cmbResultType.IsEnabled = !(currRuleVerify.isStop || currRuleVerify.isAlreadyDown
                || (ViewModel.ExpressionList != null && ViewModel.ExpressionList.list.Count != 0));

            // 确定
            btnOK.IsEnabled = !(currRuleVerify.isStop || currRuleVerify.isAlreadyDown);

            btnAdd.IsEnabled = !(currRuleVerify.isStop || currRuleVerify.isAlreadyDown);
            btnModify.IsEnabled = !(currRuleVerify.isStop || currRuleVerify.isAlreadyDown);
            btnDelete.IsEnabled = !(currRuleVerify.isStop || currRuleVerify.isAlreadyDown);

            // The invisible checkbox shows only in the first data center. It can be changed only
            // while the verify is neither already down nor needing to go down.
            if (SystemContextProxy.Instance.IsFirstDataCenter == false)
            {
                chkInvisible.Visibility = System.Windows.Visibility.Collapsed;
            }
            chkInvisible.IsEnabled = !currRuleVerify.isAlreadyDown && !currRuleVerify.isNeedDown;
        }

        /// <summary>
        /// 验证名称
        /// </summary>
        /// <returns></returns>
        Boolean ValidateVerifyName()
        {
            // Trimming means a name of only spaces counts as empty, and the trimmed name is the
            // one compared for duplicates.
            String newVerifyName = txtVerifyName.Text.Trim();

            if (String.IsNullOrEmpty(newVerifyName))
            {
                this.txtVerifyName.Focus();
                Dialogs.Prompt("请输入名称。");
                return false;
            }

            // With no verifies listed there is nothing to clash with, so the name passes.
            if (ViewModel.VerifyList == null || ViewModel.VerifyList.list.Count <= 0)
            { return true; }

            return ValidateVerifyName(newVerifyName);
        }

        /// <summary>
        /// 验证名称
        /// </summary>
        /// <param name="verifyName"></param>
        /// <returns></returns>
        Boolean ValidateVerifyName(String verifyName)
        {
            // Skips the verify being edited by matching its id, and ignores verifies marked
            // Delete. Names are trimmed on both sides and compared exactly, so "Check " clashes
            // with "Check" but "check" does not.
            foreach (RuleVerify verify in ViewModel.VerifyList.list)
            {
                if (verify.verifyId == ViewModel.CurrentEditRuleVerify.verifyId)
                    continue;

                if (verify.verifyName.Trim() == verifyName
                    && verify.bod.state != RIA.Base.BO.BOState.Delete)
                {
                    this.txtVerifyName.Focus();
                    Dialogs.Prompt("存在相同的稽核方法名称，请重新输入。");
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 验证内容
        /// </summary>
        /// <returns></returns>
        Boolean ValidateVerifyContent()
        {
            // As with the name, content of only whitespace is rejected.
            String newVerifyContent = txtVerifyContent.Text.Trim();

            if (String.IsNullOrEmpty(newVerifyContent))
            {
                this.txtVerifyContent.Focus();
                Dialogs.Prompt("请输入内容。");
                return false;
            }

            return true;
        }

        void SetControlVisiblity(Object control, Visibility visible)
        {
            // FindName may return null or something that is not a UIElement. Both are ignored, so
            // a row control that is not found is skipped.
            if (control != null && control as UIElement != null)
            {
                (control as UIElement).Visibility = visible;
            }
        }

        void SetResultType(int resultType)
        {
            // The switch reads the combo's current index, so the combo items must be in ResultType
            // order. Only Bool and Numeric have panels; Date, Text, File, CellRange and any
            // unknown index hide both.
            switch (cmbResultType.SelectedIndex)
            {
                case (int)ResultType.Bool:
                    frmResultBool.Visibility = System.Windows.Visibility.Visible;
                    frmResultNumeric.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case (int)ResultType.Numeric:
                    frmResultBool.Visibility = System.Windows.Visibility.Collapsed;
                    frmResultNumeric.Visibility = System.Windows.Visibility.Visible;
                    break;
                case (int)ResultType.Date:
                    frmResultBool.Visibility = System.Windows.Visibility.Collapsed;
                    frmResultNumeric.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case (int)ResultType.Text:
                    frmResultBool.Visibility = System.Windows.Visibility.Collapsed;
                    frmResultNumeric.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case (int)ResultType.File:
                    frmResultBool.Visibility = System.Windows.Visibility.Collapsed;
                    frmResultNumeric.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case (int)ResultType.CellRange:
                    frmResultBool.Visibility = System.Windows.Visibility.Collapsed;
                    frmResultNumeric.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    frmResultBool.Visibility = System.Windows.Visibility.Collapsed;
                    frmResultNumeric.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        void SetPartitionIconStyle(PartitionIconStyle partitionIconStyle)
        {
            if (partitionIconStyle != null)
            {
                Visibility visible;

                // Rows up to IconCount are shown and the rest hidden, so IconCount 3 shows rows 1
                // to 3 and hides rows 4 and 5. The value buttons stay visible on every row.
                for (int i = 1; i <= 5; i++)
                {
                    if (i <= partitionIconStyle.IconCount)
                    {
                        visible = Visibility.Visible;
                    }
                    else
                    {
                        visible = Visibility.Collapsed;
                    }

                    SetControlVisiblity(this.FindName(PrefixImage + i.ToString()), visible);
                    SetControlVisiblity(this.FindName(PrefixLabel + i.ToString()), visible);
                    SetControlVisiblity(this.FindName(PrefixCombo + i.ToString()), visible);
                    SetControlVisiblity(this.FindName(PrefixTextValue + i.ToString()), visible);
                    SetControlVisiblity(this.FindName(PrefixButtonValue + i.ToString()), Visibility.Visible);// --暂时
                    SetControlVisiblity(this.FindName(PrefixTextValueComment + i.ToString()), visible);
                    SetControlVisiblity(this.FindName(PrefixCheck + i.ToString()), visible);
                    SetControlVisiblity(this.FindName(PrefixButtonColor + i.ToString()), visible);
                }

                #region 最后一个分段框需要显示

                SetControlVisiblity(this.FindName(PrefixCombo + partitionIconStyle.IconCount.ToString()), Visibility.Visible);
                SetControlVisiblity(this.FindName(PrefixTextValue + partitionIconStyle.IconCount.ToString()), Visibility.Visible);

                #endregion

                // Icons are chosen again because the style's Index is part of each image path.
                SetImagesSource(partitionIconStyle
                    , chkReverseIconOrder.IsChecked.HasValue && chkReverseIconOrder.IsChecked.Value);
            }

            // Writes the labels of rows 2 to IconCount from the row above each one; this loop does
            // not set the label of row 1.
            for (int i = 1; i < partitionIconStyle.IconCount; i++)
            {
                SetLabelText(i);
            }
        }

        void SetImagesSource(PartitionIconStyle partitionIconStyle, Boolean isReverse)
        {
            if (partitionIconStyle == null)
            { return; }

            // Only rows up to IconCount get a new image, and hidden rows keep their old one. With
            // reverse on and IconCount 4, image1 shows icon 4 and image4 shows icon 1. Icon 2 of a
            // style with Index 3 loads PartitionIcon2-3.png from the PartitionIcon folder.
            for (int i = 1; i <= partitionIconStyle.IconCount; i++)
            {
                int index;

                if (isReverse)
                { index = partitionIconStyle.IconCount - i + 1; }
                else
                { index = i; }

                (this.FindName(PrefixImage + i.ToString()) as Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(String.Format("{0}{1}-{2}.png", "/images/AuditManagement/PartitionIcon/PartitionIcon", index, partitionIconStyle.Index), UriKind.Relative));
            }
        }


        void SetLabelText(int controlIndex)
        {
            // The combo and value of row n describe the label of row n+1.
            int labelIndex = controlIndex + 1;

            RadComboBox cmbThan = this.FindName(PrefixCombo + controlIndex.ToString()) as RadComboBox;
            RadNumericUpDown txtValue = this.FindName(PrefixTextValue + controlIndex.ToString()) as RadNumericUpDown;
            TextBlock label = this.FindName(PrefixLabel + labelIndex.ToString()) as TextBlock;

            // If any of the three controls is not found, the label is left unchanged.
            if (cmbThan != null && txtValue != null && label != null)
            {
                string than;
                // Combo index 0 gives "<" and any other index gives "<=". Index 1 also means a
                // left-open bound in GetPartitionInfo and RestorePartitionInfo.
                if (cmbThan.SelectedIndex == 0)
                {
                    than = "<";
                }
                else
                {
                    than = "<=";
                }
                string and = String.Empty;
                // " 且" is added to every label except the last shown one. With IconCount 3 and row
                // 1 set to index 0 and value 80, label 2 reads "当 < 80 且". Row 2 feeds label 3,
                // which gets no " 且". An empty value prints as nothing, because ToString on a null
                // nullable gives an empty string.
                if (labelIndex < (cmbIconStyle.SelectedItem as PartitionIconStyle).IconCount)
                {
                    and = " 且";
                }

                label.Text = String.Format("当 {0} {1}{2}"
                    , than, txtValue.Value.ToString(), and);
            }
        }

        void RestorePartitionInfo()
        {
            // Runs from the constructor after the default type and style were set, and overrides
            // them when bands exist.
            RuleVerify currRuleVerify = ViewModel.CurrentEditRuleVerify;

            // Bands are stored only for the numeric type, so saved bands reopen as 数值 with an
            // icon style of as many icons as there are bands.
            if (currRuleVerify.verifyValueSignList.list.Count() > 0)
            {
                cmbResultType.SelectedIndex = (int)ResultType.Numeric;
                // Picks the style whose IconCount equals the band count, so three saved bands
                // select a three-icon style. If no style matches, the current style stays.
                cmbIconStyle.SelectedItem = (cmbIconStyle.ItemsSource as PartitionIconStyleDictionary).FirstOrDefault(s => s.IconCount == currRuleVerify.verifyValueSignList.list.Count()) ?? cmbIconStyle.SelectedItem;
            }

            for (int i = 0; i < currRuleVerify.verifyValueSignList.list.Count(); i++)
            {
                VerifyValueSign verifyValueSign = currRuleVerify.verifyValueSignList.list[i];

                // Each saved range string is parsed back. The row number is the list position plus
                // one, so the bands must be stored top row first, which GetPartitionInfo does.
                Partition partition = Partition.Parse(verifyValueSign.valueRange);

                int index = i + 1;

                RadComboBox cmbThan = this.FindName(PrefixCombo + index.ToString()) as RadComboBox;
                if (cmbThan != null)
                {
                    // A left-open bound maps to combo index 1 and a closed one to index 0, the
                    // inverse of how GetPartitionInfo sets IsLeftOpen.
                    if (partition.IsLeftOpen)
                    {
                        cmbThan.SelectedIndex = 1;
                    }
                    else
                    {
                        cmbThan.SelectedIndex = 0;
                    }
                }

                RadNumericUpDown txtValue = this.FindName(PrefixTextValue + index.ToString()) as RadNumericUpDown;
                if (txtValue != null)
                {
                    // The Decimal bound is shown as a Double in the numeric box.
                    txtValue.Value = (Double)partition.LeftValue;
                }

                // The comment, doubt and color controls are cast without null checks, so they must
                // exist for every saved row. The color string must be in "#AARRGGBB" form, or
                // StringToColor throws.
                TextBox txtValueComment = this.FindName(PrefixTextValueComment + index.ToString()) as TextBox;
                txtValueComment.Text = verifyValueSign.valueDes;

                CheckBox chkIsDoubt = this.FindName(PrefixCheck + index.ToString()) as CheckBox;
                chkIsDoubt.IsChecked = verifyValueSign.isError;

                RadColorPicker btnColor = this.FindName(PrefixButtonColor + index.ToString()) as RadColorPicker;
                btnColor.SelectedColor = StringToColor(verifyValueSign.valueColor);
            }
        }

        /// <summary>
        /// Builds one VerifyValueSign per shown icon, top row first, and gives each one a new id
        /// and a sequenceIndex starting at 1. The left bound of each partition comes from its own
        /// row. The right bound is the left bound of the row above, with the opposite of that
        /// bound's open or closed flag, so the ranges join without a gap. For example, rows set to
        /// "&gt;=" 80 and "&gt;=" 60 give [80,+∞) and [60,80).
        /// </summary>
        BusinessDataSetObject<VerifyValueSign> GetPartitionInfo()
        {
            RuleVerify currRuleVerify = ViewModel.CurrentEditRuleVerify;

            Partition prevPartition = null;

            BusinessDataSetObject<VerifyValueSign> verifyValueSignList = VerifyValueSign.GetNewList();

            for (int i = 0; i < (cmbIconStyle.SelectedItem as PartitionIconStyle).IconCount; i++)
            {
                int index = i + 1;

                VerifyValueSign verifyValueSign = new VerifyValueSign();
                verifyValueSign.verifyId = currRuleVerify.verifyId;
                verifyValueSign.compId = currRuleVerify.compId;
                verifyValueSign.dataCenter = currRuleVerify.dataCenter;
                verifyValueSign.verifyValueId = PrileVex.AM.Common.Guid.GuidMaker.NewGuid();
                verifyValueSign.sequenceIndex = index;

                // Starts unbounded on both sides; a row whose combo or value box is hidden keeps
                // these defaults for that side.
                Partition partition = new Partition()
                 {
                     IsLeftInfinite = true
                     ,
                     IsLeftOpen = true,
                     LeftValue = 0
                     ,
                     IsRightInfinite = true,
                     IsRightOpen = true,
                     RightValue = 0
                 };

                RadComboBox cmbThan = (this.FindName(PrefixCombo + index.ToString()) as RadComboBox);
                // Only a visible combo sets whether the left bound is open.
                if (cmbThan != null && cmbThan.Visibility == Visibility.Visible)
                {
                    partition.IsLeftOpen = (cmbThan.SelectedIndex == 1);
                }

                RadNumericUpDown txtValue = (this.FindName(PrefixTextValue + index.ToString()) as RadNumericUpDown);
                if (txtValue != null && txtValue.Visibility == Visibility.Visible) // --暂时
                {
                    // Reading .Value needs a number to be set. The only shown caller checks every
                    // row up to IconCount for a value first.
                    partition.LeftValue = (Decimal)txtValue.Value.Value;
                    partition.IsLeftInfinite = false;
                }

                // The first row has no row above it, so its right side stays infinite.
                if (prevPartition != null)
                {
                    partition.RightValue = prevPartition.LeftValue;
                    partition.IsRightOpen = !prevPartition.IsLeftOpen;
                    partition.IsRightInfinite = false;
                }
                verifyValueSign.valueRange = partition.ToString();
                // Kept so the next row can close its right side on this row's left bound.
                prevPartition = partition;

                TextBox txtValueComment = this.FindName(PrefixTextValueComment + index.ToString()) as TextBox;
                verifyValueSign.valueDes = txtValueComment.Text;

                CheckBox chkIsDoubt = this.FindName(PrefixCheck + index.ToString()) as CheckBox;
                verifyValueSign.isError = chkIsDoubt.IsChecked.HasValue && chkIsDoubt.IsChecked.Value;

                RadColorPicker btnColor = this.FindName(PrefixButtonColor + index.ToString()) as RadColorPicker;
                // Stored in "#AARRGGBB" form, which RestorePartitionInfo parses.
                verifyValueSign.valueColor = ColorToString(btnColor.SelectedColor);

                verifyValueSignList.list.Add(verifyValueSign);
            }

            return verifyValueSignList;
        }

        Boolean ValidateVerifyValueSignList()
        {
            Boolean isValidate = true;

            // Only numeric results are checked and rebuilt. Other types return true and leave the
            // saved band list as it was.
            if (cmbResultType.SelectedIndex == (int)ResultType.Numeric)
            {
                PartitionIconStyle partitionIconStyle = cmbIconStyle.SelectedItem as PartitionIconStyle;

                Double prevValue = 0;

                // Walks the rows top to bottom and stops at the first empty value or the first
                // rise. The values 90, 70, 80 fail on row 3, while 80, 80 passes because equal
                // values are allowed.
                for (int i = 1; i <= partitionIconStyle.IconCount; i++)
                {
                    RadNumericUpDown txtValue = (this.FindName(PrefixTextValue + i.ToString()) as RadNumericUpDown);

                    if (txtValue != null)
                    {
                        if (!txtValue.Value.HasValue)
                        {
                            Dialogs.Prompt("请设置分段值。");
                            txtValue.Focus();
                            isValidate = false;
                            break;
                        }

                        Double currValue = (Double)txtValue.Value.Value;
                        // Every row after the first must be no greater than the row above.
                        if (i > 1 && currValue > prevValue)
                        {
                            Dialogs.Prompt("分段值要求从大到小设置。");
                            txtValue.Focus();
                            isValidate = false;
                            break;
                        }
                        prevValue = currValue;
                    }
                }

                if (isValidate)
                {
                    // On success the band list is replaced as a whole with fresh rows that carry
                    // new ids.
                    ViewModel.CurrentEditRuleVerify.verifyValueSignList = GetPartitionInfo();
                }
            }
            return isValidate;
        }

        #endregion

    }
}
