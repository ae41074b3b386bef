/*
 * Code-behind for a dialog that edits one saved query expression: a name, an optional begin/end
 * date range, an isAuditConfirm flag, and an ordered list of condition and operator items. Each
 * condition item is built from five input groups (zy, jdDire, km, gldx, je) into an XML fragment
 * through templateCon. AND/OR/parenthesis items are built through templateOp, and both kinds are
 * appended to the controller's shared CurQueryExpItemList. On submit the items are checked for
 * adjacency and formula shape, wrapped with the date and flag elements into one XML string,
 * checked for length and name uniqueness, then saved through the controller. The km and gldx
 * pickers call JavaScript functions on the hosting page and write names into the text box's Text
 * and ids into its Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Telerik.Windows.Controls;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Interface;

using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.Models.Rule;

using PrileVex.AM.Models.Common;
using PrileVex.AM.Common.Dialog;
using System.Windows.Browser;
using PrileVex.Portal.Services.Context.JsCallBack;

namespace PrileVex.AM.Rule.View
{
    /// <summary>
    /// QueryExpEditView.xaml 的交互逻辑
    /// </summary>
    public partial class QueryExpEditView : UserControl
    {
        /// <summary>
        /// Shared with child dialogs; its ViewModel holds the item list, dates and current QueryExp
        /// that every handler below reads and writes.
        /// </summary>
        readonly IQueryExpController controller;
        IQueryExpService queryExpService;
        private CatalogType curCatalogType;
        Dictionary<string, string> operatorMap;
        SelectGldxlxView selectGldxlxView;
        /// <summary>
        /// Backing value for isSee; when true, initView disables the inputs and the list handlers
        /// never re-enable the edit buttons.
        /// </summary>
        private bool cn=false;
        /// <summary>
        /// Must be set before initView runs, which is why the second constructor assigns it first.
        /// </summary>
        public bool isSee
        {
            get { return cn; }
            set { cn = value; }
        }

        /// <summary>
        /// Placeholders {0}..{18} line up with the 19-slot inputs array filled by BtnIns_Click: 0-2
        /// type and operator, 3-5 zy, 6-7 jdDire, 8-11 km, 12-15 gldx, 16-18 je.
        /// </summary>
        private string templateCon = new StringBuilder()
            .Append("<queryCon>")
                .Append("<type>{0}</type>")//0-条件;1-运算符
                .Append("<operator>{1}</operator>")
                .Append("<operatorName>{2}</operatorName>")
                .Append("<zyOperator>{3}</zyOperator>")//摘要运算符
                .Append("<zyOperatorName>{4}</zyOperatorName>")
                .Append("<zyContent>{5}</zyContent>")
                .Append("<jdDire>{6}</jdDire>")//借贷方向
                .Append("<jdDireName>{7}</jdDireName>")
                .Append("<kmOperator>{8}</kmOperator>")//科目运算符
                .Append("<kmOperatorName>{9}</kmOperatorName>")
                .Append("<kmId>{10}</kmId>")
                .Append("<kmContent>{11}</kmContent>")
                .Append("<gldxOperator>{12}</gldxOperator>")//管理对象运算符
                .Append("<gldxOperatorName>{13}</gldxOperatorName>")
                .Append("<gldxId>{14}</gldxId>")
                .Append("<gldxContent>{15}</gldxContent>")
                .Append("<jeOperator>{16}</jeOperator>")//金额运算符
                .Append("<jeOperatorName>{17}</jeOperatorName>")
                .Append("<jeContent>{18}</jeContent>")
            .Append("</queryCon>")
        .ToString();

        /// <summary>
        /// Same root element and first three fields as templateCon, so operator items and condition
        /// items differ only in the value of &lt;type&gt;.
        /// </summary>
        private string templateOp = new StringBuilder()
            .Append("<queryCon>")
                .Append("<type>{0}</type>")//0-条件;1-运算符
                .Append("<operator>{1}</operator>")
                .Append("<operatorName>{2}</operatorName>")
            .Append("</queryCon>")
        .ToString();

        /// <summary>
        /// Editable variant: isSee stays false. InitializeComponent must run before any named
        /// control such as queryExpName is touched.
        /// </summary>
        public QueryExpEditView(IQueryExpController controller)
        {
            this.controller = controller;
            this.InitializeComponent();
            controller.SetQueryExpList();

            queryExpService = new QueryExpService();
            // Only new expressions get the name copied into the box here.
            if (controller.ViewModel.CurrentOperator == OperatorType.New)
            {
                queryExpName.Text = controller.ViewModel.CurQueryExp.queryExpName;
            }
            // InitOperatorMap must run before any insert, because every CheckInsQueryExp* step
            // looks up the selected ComboBoxItem Tag in operatorMap.
            this.DataContext = controller.ViewModel;
            InitOperatorMap();
            InitInputCondition();
            initView();
        }

        /// <summary>
        /// Same sequence as the other constructor, except that isSee is assigned first so initView
        /// sees it.
        /// </summary>
        public QueryExpEditView(IQueryExpController controller,bool isSee)
        {
            this.isSee = isSee;
            this.controller = controller;
            this.InitializeComponent();
            controller.SetQueryExpList();

            queryExpService = new QueryExpService();
            if (controller.ViewModel.CurrentOperator == OperatorType.New)
            {
                queryExpName.Text = controller.ViewModel.CurQueryExp.queryExpName;
            }
            this.DataContext = controller.ViewModel;
            InitOperatorMap();
            InitInputCondition();
            initView();
        }

        public CatalogType CurCatalogType
        {
            get { return this.curCatalogType; }
            set { this.curCatalogType = value; }
        }

        /// <summary>
        /// Same effect as CallBack, but with names and ids passed directly: names go to Text for
        /// display and ids to Tag, which CheckInsQueryExpGldx copies into slots 14 and 15.
        /// </summary>
        public void GetGldxCallback(string ids, string names)
        {
            gldxContent.Text = names;
            gldxContent.Tag = ids;
        }

        /// <summary>
        /// 初始化输入条件
        /// </summary>
        private void InitInputCondition()
        {
            // Index 0 in every combo is the "not used" choice; the CheckInsQueryExp* methods skip
            // a group whose combo is at index 0.
            zyOperator.SelectedIndex = 0;
            jdDire.SelectedIndex = 0;
            kmOperator.SelectedIndex = 0;
            gldxOperator.SelectedIndex = 0;
            jeOperator.SelectedIndex = 0;
        }

        /// <summary>
        /// 初始化运算符映射
        ///   1-类似于;2-大于;3-小于;4-大于等于;5-小于等于;6-不等于;7-等于;8-包括;9-非;10-不类似于
        /// </summary>
        private void InitOperatorMap()
        {
            // Keys are the Tag strings of the operator ComboBoxItems and values are the operator
            // text written into the XML. A Tag that is not among these keys makes the lookup throw
            // KeyNotFoundException.
            operatorMap = new Dictionary<string, string>(); 
            operatorMap.Add("1", "LIKE");       //类似于
            operatorMap.Add("2", ">");          //大于
            operatorMap.Add("3", "<");          //小于
            operatorMap.Add("4", ">=");         //大于等于
            operatorMap.Add("5", "<=");         //小于等于
            operatorMap.Add("6", "<>");         //不等于
            operatorMap.Add("7", "=");          //等于
            operatorMap.Add("8", "1");          //包括
            operatorMap.Add("9", "2");          //非
            operatorMap.Add("10", "NOT LIKE"); //不类似于
        }


        #region 查询条件公式中的按钮操作
        /// <summary>
        /// 选择运算公式项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LstExpItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // btnDelAll depends on any selection at all; the per-item buttons below depend on the
            // selected item's position.
            if(!isSee)
            btnDelAll.IsEnabled = lstExpItem.SelectedItems.Count > 0;

            if (lstExpItem.SelectedItem == null)
            {
                btnMoveUp.IsEnabled = false;
                btnMoveDown.IsEnabled = false;
                btnDelOne.IsEnabled = false;
            }
            else
            {
                // Position is taken from the view-model list rather than the ListBox, because the
                // move handlers edit that list by index.
                QueryExpItem item = (QueryExpItem)this.lstExpItem.SelectedItem;
                int index = controller.ViewModel.CurQueryExpItemList.list.IndexOf(item);
                if (!isSee)
                {
                    // Move up is enabled only when the item is not first, and move down only when
                    // it is not last; BtnMoveUp_Click and BtnMoveDown_Click depend on this to stay
                    // in range.
                    btnMoveUp.IsEnabled = index > 0;
                    btnMoveDown.IsEnabled = index < controller.ViewModel.CurQueryExpItemList.list.Count - 1;
                    btnDelOne.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// 展开查询条件公式时，设置相关按钮属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LstExpItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Resets the edit buttons when the list first appears; the per-item buttons stay off
            // until a SelectionChanged enables them.
            btnDelAll.IsEnabled = lstExpItem.SelectedItems.Count > 0;
            btnMoveUp.IsEnabled = false;
            btnMoveDown.IsEnabled = false;
            btnDelOne.IsEnabled = false;
        }

        /// <summary>
        /// 向上移动运算公式项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            // Relies on btnMoveUp being enabled only when index > 0, so index - 1 is a valid
            // position.
            QueryExpItem item = (QueryExpItem)this.lstExpItem.SelectedItem;
            int index = controller.ViewModel.CurQueryExpItemList.list.IndexOf(item);

            // The item is removed and re-inserted one slot earlier, e.g. index 2 of [a,b,c] gives
            // [a,c,b]. Re-selecting afterwards keeps the same item highlighted.
            controller.ViewModel.CurQueryExpItemList.list.RemoveAt(index);
            controller.ViewModel.CurQueryExpItemList.list.Insert(index - 1, item);

            this.lstExpItem.SelectedItem = item;
        }

        /// <summary>
        /// 向下移动运算公式项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            // Relies on btnMoveDown being enabled only when the item is not last.
            QueryExpItem item = (QueryExpItem)this.lstExpItem.SelectedItem;
            int index = controller.ViewModel.CurQueryExpItemList.list.IndexOf(item);

            controller.ViewModel.CurQueryExpItemList.list.RemoveAt(index);
            // After RemoveAt the list is one shorter. With [a,b,c] and b at index 1, Count becomes
            // 2 and index + 1 == 2, so b is appended, giving [a,c,b]. With a at index 0, b is
            // inserted at index 1 instead.
            if (index + 1 == controller.ViewModel.CurQueryExpItemList.list.Count)
            {
                controller.ViewModel.CurQueryExpItemList.list.Add(item);
            }
            else
            {
                controller.ViewModel.CurQueryExpItemList.list.Insert(index + 1, item);
            }
            this.lstExpItem.SelectedItem = item;
        }

        /// <summary>
        /// 删除选择的运算公式项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelOne_Click(object sender, RoutedEventArgs e)
        {
            // Removes the first matching reference; the item is cast from the ListBox selection,
            // so this works only when a single item is selected.
            controller.ViewModel.CurQueryExpItemList.list.Remove((QueryExpItem)this.lstExpItem.SelectedItem);
        }

        /// <summary>
        /// 删除全部的运算公式项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // Clears the shared view-model list, not just the ListBox.
            controller.ViewModel.CurQueryExpItemList.list.Clear();
        }

        /// <summary>
        /// 增加条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnIns_Click(object sender, RoutedEventArgs e)
        {
            // One slot per templateCon placeholder. Slots a group does not fill stay null, and
            // string.Format writes null arguments as empty text.
            string[] inputs = new string[19];
            // "0" marks a condition item; slots 1 and 2 (operator and name) are empty for
            // conditions.
            inputs[0] = "0";
            inputs[1] = string.Empty;
            inputs[2] = string.Empty;
            if (CheckInsQueryExp(inputs))
            {
                QueryExpItem item = new QueryExpItem();
                // Values are inserted into the XML text exactly as typed or returned by the
                // pickers.
                item.queryExp = string.Format(templateCon, inputs);
                controller.ViewModel.CurQueryExpItemList.list.Add(item);
                // Resets every combo to index 0 so the next condition starts empty.
                InitInputCondition();
            }
        }
        #region 增加条件
        /// <summary>
        /// Runs the group checks in a fixed order (zy, km, jdDire, gldx, je) and stops at the first
        /// one that alerts, so each group either fills its slots or leaves them null. Then it
        /// applies two count rules on the filled slots.
        /// </summary>
        private bool CheckInsQueryExp(string[] inputs)
        {
            if (CheckInsQueryExpZy(inputs) && CheckInsQueryExpKm(inputs)
                && CheckInsQueryExpJdDire(inputs) && CheckInsQueryExpGldx(inputs)
                && CheckInsQueryExpJe(inputs))
            {
                // n counts non-empty slots 3..18. The km group fills up to four of them, so with
                // km at index 2, n - 4 <= 0 means nothing besides km was entered. Example: km
                // alone gives n = 4 and is rejected; km plus zy gives 4 + 3 = 7 and passes.
                int n = GetInputCount(inputs);
                if (n == 0)
                {
                    Dialogs.Alert("请输入查询条件!");
                    return false;
                }
                else if (kmOperator.SelectedIndex == 2 && (n - 4) <= 0)
                {
                    Dialogs.Alert("为了防止查出大量数据,请再输入其他条件!");
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts at 3 so that the type and operator slots, which are always set for conditions,
        /// are not counted.
        /// </summary>
        private int GetInputCount(string[] inputs)
        {
            int n = 0;
            for (int i = 3; i < inputs.Length; i++)
            {
                if (! string.IsNullOrEmpty(inputs[i]))
                {
                    n += 1;
                }
            }
            return n;
        }

        /// <summary>
        /// A group at index 0 is skipped and returns true without touching inputs; a chosen
        /// operator with blank text alerts and fails.
        /// </summary>
        private bool CheckInsQueryExpZy(string[] inputs)
        {   
            if (zyOperator.SelectedIndex != 0)
            {
                if (!string.IsNullOrEmpty(zyContent.Text.Trim()))
                {
                    // Slot 3 holds the mapped operator text, slot 4 the combo's display text and
                    // slot 5 the trimmed content.
                    inputs[3] = this.operatorMap[(zyOperator.SelectedItem as ComboBoxItem).Tag as string];
                    inputs[4] = ((zyOperator.SelectedItem as ComboBoxItem).Content) as string;
                    inputs[5] = zyContent.Text.Trim();
                }
                else
                {
                    Dialogs.Alert("请输入摘要!");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same pattern as the zy check, over slots 8..11.
        /// </summary>
        private bool CheckInsQueryExpKm(string[] inputs)
        {
            if (kmOperator.SelectedIndex != 0)
            {
                if (!string.IsNullOrEmpty(kmContent.Text.Trim()))
                {
                    inputs[8] = this.operatorMap[(kmOperator.SelectedItem as ComboBoxItem).Tag as string];
                    inputs[9] = ((kmOperator.SelectedItem as ComboBoxItem).Content) as string;
                    // The id comes from Tag, which only BtnSeleteKm_Click sets; typed text alone
                    // leaves slot 10 null.
                    inputs[10] = kmContent.Tag as string;
                    inputs[11] = kmContent.Text.Trim();
                }
                else
                {
                    Dialogs.Alert("请输入科目!");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// jdDire has no content box, so it only stores its operator and name (slots 6 and 7). It
        /// then requires km, so a direction cannot be used without a km condition.
        /// </summary>
        private bool CheckInsQueryExpJdDire(string[] inputs)
        {
            if (jdDire.SelectedIndex != 0)
            {
                inputs[6] = this.operatorMap[(jdDire.SelectedItem as ComboBoxItem).Tag as string];
                inputs[7] = ((jdDire.SelectedItem as ComboBoxItem).Content) as string;
                if (kmOperator.SelectedIndex == 0)
                {
                    Dialogs.Alert("请输入科目!");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same pattern as the km check over slots 12..15; Tag holds the ids that CallBack or
        /// GetGldxCallback stored.
        /// </summary>
        private bool CheckInsQueryExpGldx(string[] inputs)
        {
            if (gldxOperator.SelectedIndex != 0)
            {
                if (!string.IsNullOrEmpty(gldxContent.Text.Trim()))
                {
                    inputs[12] = this.operatorMap[(gldxOperator.SelectedItem as ComboBoxItem).Tag as string];
                    inputs[13] = ((gldxOperator.SelectedItem as ComboBoxItem).Content) as string;
                    inputs[14] = gldxContent.Tag as string;
                    inputs[15] = gldxContent.Text.Trim();
                }
                else
                {
                    Dialogs.Alert("请输入管理对象!");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The text is parsed only to reject bad input; slot 18 keeps the trimmed text, not the
        /// parsed decimal.
        /// </summary>
        private bool CheckInsQueryExpJe(string[] inputs)
        {
            if (jeOperator.SelectedIndex != 0)
            {
                string content = jeContent.Text.Trim();
                if (!string.IsNullOrEmpty(jeContent.Text.Trim()))
                {
                    try
                    {
                        // FormatException and OverflowException are reported separately. A value
                        // such as "12.5" passes, and "abc" fails with the format alert.
                        decimal tmp = decimal.Parse(content);
                    }
                    catch (FormatException)
                    {
                        Dialogs.Alert("输入的格式不正确!");
                        return false;
                    }
                    catch (OverflowException)
                    {
                        Dialogs.Alert("输入的金额超出范围!");
                        return false;
                    }
                    inputs[16] = this.operatorMap[(jeOperator.SelectedItem as ComboBoxItem).Tag as string];
                    inputs[17] = ((jeOperator.SelectedItem as ComboBoxItem).Content) as string;
                    inputs[18] = content;
                }
                else
                {
                    Dialogs.Alert("请输入金额!");
                    return false;
                }
            }
            return true;
        }
        #endregion
        #endregion

        #region 查询条件公式中的按钮操作（and、or、左括号、右括号)
        /// <summary>
        /// 添加and运算符
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAnd_Click(object sender, RoutedEventArgs e)
        {
            // Operator items use templateOp with type "1". Items are always appended to the end of
            // the list; placement is then adjusted with the move buttons.
            QueryExpItem item = new QueryExpItem();
            item.queryExp = string.Format(templateOp, "1", "AND", "而且");
            controller.ViewModel.CurQueryExpItemList.list.Add(item);
        }

        /// <summary>
        /// 添加or运算符
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOr_Click(object sender, RoutedEventArgs e)
        {
            QueryExpItem item = new QueryExpItem();
            item.queryExp = string.Format(templateOp, "1", "OR", "或");
            controller.ViewModel.CurQueryExpItemList.list.Add(item);
        }

        /// <summary>
        /// 添加左括号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnLeft_Click(object sender, RoutedEventArgs e)
        {
            QueryExpItem item = new QueryExpItem();
            item.queryExp = string.Format(templateOp, "1", "(", "(");
            controller.ViewModel.CurQueryExpItemList.list.Add(item);
        }

        /// <summary>
        /// 添加右括号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRight_Click(object sender, RoutedEventArgs e)
        {
            QueryExpItem item = new QueryExpItem();
            item.queryExp = string.Format(templateOp, "1", ")", ")");
            controller.ViewModel.CurQueryExpItemList.list.Add(item);
        }
        #endregion

        #region 保存凭证查询条件
        /// <summary>
        /// Order matters: field checks, then XML assembly, then the length limit, then the name
        /// check, and only then save and close.
        /// </summary>
        private void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (CheckInput())
            {
                // The name and queryExp are written into CurQueryExp before the length and name
                // checks, so on an early return the view model already holds the new values.
                controller.ViewModel.CurQueryExp.queryExpName = queryExpName.Text.Trim();
                StringBuilder sb = new StringBuilder();
                // Date elements are written only when isAuditConfirm is unchecked. They are read
                // from the view model's BeginTime and EndTime, not from the pickers.
                if (isAuditConfirm.IsChecked == false)
                {
                    sb.Append("<beginTimeYear>").Append(controller.ViewModel.BeginTime.Year).Append("</beginTimeYear>");
                    sb.Append("<beginTimeMonth>").Append(controller.ViewModel.BeginTime.Month).Append("</beginTimeMonth>");
                    sb.Append("<beginTimeDay>").Append(controller.ViewModel.BeginTime.Day).Append("</beginTimeDay>");
                    sb.Append("<endTimeYear>").Append(controller.ViewModel.EndTime.Year).Append("</endTimeYear>");
                    sb.Append("<endTimeMonth>").Append(controller.ViewModel.EndTime.Month).Append("</endTimeMonth>");
                    sb.Append("<endTimeDay>").Append(controller.ViewModel.EndTime.Day).Append("</endTimeDay>");
                }

                // A null IsChecked is written as "0".
                sb.Append("<isAuditConfirm>").Append(isAuditConfirm.IsChecked.GetValueOrDefault() ? "1" : "0").Append("</isAuditConfirm>");
                sb.Append("<queryCons>");//凭证条件开始

                // Items are concatenated in list order, so the order shown in the list is the
                // order of the saved expression.
                foreach (QueryExpItem item in controller.ViewModel.CurQueryExpItemList.list)
                {
                    sb.Append(item.queryExp);
                }
                sb.Append("</queryCons>");//凭证条件结束
                controller.ViewModel.CurQueryExp.queryExp = sb.ToString();

                // The whole XML string, measured by StringUtil.GetStringLength, must stay under
                // 4000; otherwise the save is refused.
                if (PrileVex.RIA.Base.Util.BaseType.StringUtil.GetStringLength(controller.ViewModel.CurQueryExp.queryExp) >= 4000)
                {
                    Dialogs.Alert("保存凭证查询条件失败: 凭证查询条件过长!");
                    return;
                }
                // IsRepeatName alerts on its own; here the name box only gets focus.
                if (IsRepeatName(controller.ViewModel.CurQueryExp))
                {
                    queryExpName.Focus();
                    return;
                }
                // Close resets the view-model dates and flag, which is why it runs after
                // SaveBusinessObject.
                controller.SaveBusinessObject();
                Close(true);
            }
        }

        /// <summary>
        /// Checks the name first, then dates (only when not audit-confirmed), then the item list;
        /// each failure alerts and stops the chain.
        /// </summary>
        private bool CheckInput()
        {
            if (string.IsNullOrEmpty(queryExpName.Text.Trim()))
            {
                Dialogs.Alert("请输入条件名称!");
                queryExpName.Focus();
                return false;
            }

            return CheckInputSub();
        }

        /// <summary>
        /// When isAuditConfirm is unchecked, both dates are required; &amp;&amp; and ||
        /// short-circuit, so only the first failing date is reported.
        /// </summary>
        private bool CheckInputSub()
        {
            if (isAuditConfirm.IsChecked == false)
            {
                if (!CheckBeginTime() || !CheckEndTime())
                {
                    return false;
                }
            }

            return CheckQueryExp();
        }

        /// <summary>
        /// Fails either when no date is selected or when the picker's text is not a valid date by
        /// StringUtil.IsValidDate; the two cases show different messages.
        /// </summary>
        private bool CheckBeginTime()
        {
            bool rtn = true;
            if (!beginTime.SelectedDate.HasValue)
            {
                Dialogs.Alert("请输入时间：开始时间!");
                beginTime.Focus();
                rtn = false;
            }
            else
            {
                if (!StringUtil.IsValidDate(beginTime.DateTimeText))
                {
                    Dialogs.Prompt("请设置有效的开始时间");
                    beginTime.Focus();
                    rtn = false;
                }
            }
            return rtn;
        }

        private bool CheckEndTime()
        {
            bool rtn = true;
            if (!endTime.SelectedDate.HasValue)
            {
                Dialogs.Alert("请输入时间：结束时间!");
                endTime.Focus();
                rtn = false;
            }
            else
            {
                if (!StringUtil.IsValidDate(endTime.DateTimeText))
                {
                    Dialogs.Prompt("请设置有效的结束时间");
                    endTime.Focus();
                    rtn = false;
                }
            }
            return rtn;
        }

        /// <summary>
        /// An empty list fails. A single item has no neighbours, so only the formula check applies;
        /// longer lists also get the adjacency check.
        /// </summary>
        private bool CheckQueryExp()
        {
            int n = controller.ViewModel.CurQueryExpItemList.list.Count;
            if (n == 0)
            {
                Dialogs.Alert("请输入查询条件!");
                return false;
            }
            else if (n > 1)
            {
                return IsQueryExp()
                    && CheckQueryExpIsOK();
            }
            else
            {
                return CheckQueryExpIsOK();
            }
        }

        /// <summary>
        /// Checks each adjacent pair. Two conditions side by side fail, and two operators side by
        /// side fail unless at least one of them is a parenthesis. So "AND (" passes but "AND OR"
        /// fails.
        /// </summary>
        private bool IsQueryExp()
        {
            int length = controller.ViewModel.CurQueryExpItemList.list.Count;
            for (int i = 1; i < length; i++)
            {
                QueryExpItem curitem = controller.ViewModel.CurQueryExpItemList.list[i];
                QueryExpItem preitem = controller.ViewModel.CurQueryExpItemList.list[i - 1];

                if (curitem.type == "0" && preitem.type == "0")  // 条件 条件
                {
                    Dialogs.Error(curitem.queryExpDispName + "未用运算符联接!");
                    return false;
                }
                else if (curitem.type == "1" && preitem.type == "1")
                {
                    string operator1 = QueryExpController.GetValueByKey(curitem.queryExp, "operator");
                    string operator2 = QueryExpController.GetValueByKey(preitem.queryExp, "operator");
                    // IndexOf returns -1 for "AND" or "OR", so the error is raised only when
                    // neither operator is "(" or ")".
                    if ("()".IndexOf(operator1) < 0 && "()".IndexOf(operator2) < 0)
                    {
                        Dialogs.Error("运算符不能与运算符联接!");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reduces the list to a short formula for controller.CheckFormulaIsOk: each condition
        /// becomes "1", AND and OR become "+", and parentheses stay. E.g. [cond, AND, (, cond, OR,
        /// cond, )] becomes "1+(1+1)".
        /// </summary>
        private bool CheckQueryExpIsOK()
        {
            String formula = String.Empty;

            int length = controller.ViewModel.CurQueryExpItemList.list.Count;
            for (int i = 0; i < length; i++)
            {
                QueryExpItem item = controller.ViewModel.CurQueryExpItemList.list[i];
                if (item.type == "0") //条件
                {
                    formula += "1";
                }
                else
                {
                    string operator1 = QueryExpController.GetValueByKey(item.queryExp, "operator");
                    if (operator1 != "(" && operator1 != ")")
                    {
                        operator1 = "+";
                    }
                    formula += operator1;
                }
            }

            return controller.CheckFormulaIsOk(formula);
        }
        /// <summary>
        /// 判断条件名称是否重复
        /// </summary>
        /// <param name="queryExp"></param>
        /// <returns></returns>
        private bool IsRepeatName(QueryExp queryExp)
        {
            // Sets the unit code on the entity before the service call, so the uniqueness check
            // runs against the current unit.
            queryExp.xtdwId = PrileVex.Portal.Services.AppServices.AppServices.Instance.SystemContext.GetUnitCode();
            bool exist = queryExpService.CheckUnique(queryExp,
                             CatalogType.Query);

            // A false result from CheckUnique is treated as a duplicate name: the prompt is shown
            // and true is returned, which stops the save.
            if (!exist)
            {
                Dialogs.Prompt("存在同名的查询条件，请重新输入。");
                return true;
            }
            return false;
        }
        #endregion

        #region 取消保存凭证查询条件
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close(false);
        }

        /// <summary>
        /// Shared by save and cancel. It resets BeginTime, EndTime and IsAuditConfirm on the shared
        /// view model to year 1 and false before closing.
        /// </summary>
        private void Close(bool dialogResult)
        {
            controller.ViewModel.BeginTime = new DateTime(1, 1, 1);
            controller.ViewModel.EndTime = new DateTime(1, 1, 1);
            controller.ViewModel.IsAuditConfirm = false;

            // The dialog result goes to the RadWindow that hosts this view, so the opener can tell
            // save (true) from cancel (false).
            RadWindow parent = RadWindow.GetParentRadWindow(this);
            parent.DialogResult = dialogResult;
            parent.Close();
        }
        #endregion

        #region 选择管理对象(新增及选择时使用)
        private void BtnSeleteGldx_Click(object sender, RoutedEventArgs e)
        {
            // The gldxlx list is requested only on the first use, while it is still null.
            if (controller.ViewModel.gldxlxList == null)
            {
                controller.GetGldxlxList();
            }
            // Kept in a field so that the close lambda can read SelectGldxlxList after the dialog
            // returns.
            selectGldxlxView = new SelectGldxlxView(controller);
            selectGldxlxView.ShowDialog((object senderx, WindowClosedEventArgs ex) =>
            {
                if (ex.DialogResult == true)
                {
                    // Runs only on a true DialogResult; cancelling the type dialog leaves
                    // gldxContent unchanged.
                    string tempGLDXLX = GetGldxlxIds(selectGldxlxView.SelectGldxlxList);
                    try
                    {
                        // CallBack is registered before the page function is invoked, so the page
                        // can call it back once the user has chosen. The result is read there, not
                        // from InvokeSelf's return value.
                        SystemContextProxy.Instance.JsCallBackEvent = new EventCallBack(CallBack);
                        // Any script error, including a missing page function, lands in the catch
                        // and is shown as an alert.
                        ScriptObject script = HtmlPage.Window.GetProperty("selectWebGLDX") as ScriptObject;
                        ScriptObject returnValue = script.InvokeSelf(tempGLDXLX) as ScriptObject;
                    }
                    catch (Exception x)
                    {
                        Dialogs.Alert("调用B版选择管理对象出错!" + x.Message);
                    }
                }
            });
        }

        /// <summary>
        /// 获取所选管理对象类型的ID，以“,”隔开
        /// </summary>
        /// <param name="selectGldxlxList"></param>
        private string GetGldxlxIds(List<GLDXLXEntity> selectGldxlxList)
        {
            // Joins dxlxId values with commas and no trailing comma, e.g. [A,B,C] gives "A,B,C". A
            // null or empty list gives an empty string.
            string ids = string.Empty;
            if (selectGldxlxList != null && selectGldxlxList.Count > 0)
            {
                for (int i = 0; i < selectGldxlxList.Count - 1; i++)
                {
                    ids = ids + selectGldxlxList[i].dxlxId + ",";
                }
                ids = ids + selectGldxlxList[selectGldxlxList.Count - 1].dxlxId;
            }
            return ids;
        }

        /// <summary>
        /// Called through the JS callback; it fetches the result object from the page function
        /// "GetAMResult". Names go to Text and ids to Tag, the same split as GetGldxCallback.
        /// </summary>
        private void CallBack()
        {
            ScriptObject o = HtmlPage.Window.GetProperty("GetAMResult") as ScriptObject;
            ScriptObject returnValue = o.InvokeSelf(string.Empty) as ScriptObject;

            gldxContent.Text = returnValue.GetProperty("names").ToString();
            gldxContent.Tag = returnValue.GetProperty("ids").ToString();
        }
        #endregion


        #region 选择科目（新增及选择时使用）
        /// <summary>
        /// Unlike the gldx picker, this is synchronous: the page function returns an object whose
        /// selectedKM property carries a key=value string that is parsed here.
        /// </summary>
        private void BtnSeleteKm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ScriptObject script = HtmlPage.Window.GetProperty("SelectWebKM") as ScriptObject;
                ScriptObject resultValue = script.InvokeSelf() as ScriptObject;
                string selectedKM = resultValue.GetProperty("selectedKM").ToString();

                if (!string.IsNullOrEmpty(selectedKM))
                {
                    kmContent.Text = GetValueByName(selectedKM, ",CAPTION=", ",");
                    // "VIRTUAL_ITEMCODE=" contains "ITEMCODE=", so it would also match the
                    // ITEMCODE search. Renaming it to "VIRTUAL_ITEMCODE2=" breaks that match, so
                    // only the plain ITEMCODE values reach Tag.
                    selectedKM = selectedKM.Replace("VIRTUAL_ITEMCODE", "VIRTUAL_ITEMCODE2");
                    kmContent.Tag = GetValueByName(selectedKM, "ITEMCODE=", ",");
                }
            }
            catch (Exception x)
            {
                Dialogs.Alert("调用B版选择科目出错!" + x.Message);
            }
        }

        /// <summary>
        /// Collects every value that follows startStr up to the next endStr, trims it and joins the
        /// values with commas. E.g. "ITEMCODE=101,CAPTION=Cash,ITEMCODE=102,CAPTION=Bank," with
        /// ",CAPTION=" gives "Cash,Bank".
        /// </summary>
        private String GetValueByName(String str, String startStr, String endStr)
        {
            int start = startStr.Length;
            StringBuilder tmp = new StringBuilder();
            // Each new search starts one character after the last match, so overlapping
            // occurrences are still found.
            for (int i = str.IndexOf(startStr, 0); i != -1; i = str.IndexOf(startStr, i + 1))
            {
                // A value with no endStr after it makes IndexOf return -1, and Substring then
                // throws; in BtnSeleteKm_Click that exception is caught and shown as an alert.
                string name = str.Substring(i + start, str.IndexOf(endStr, i + start) - i - start);
                tmp.Append(name.Trim()).Append(",");
            }
            // Drops the trailing comma. With no match at all, tmp is empty and Substring(0, -1)
            // throws.
            return tmp.ToString().Substring(0, tmp.Length - 1);
        }
        #endregion

        #region 条件描述中的相应输入框初始状态设置
        /// <summary>
        /// Index 0 means the zy group is not used: the text is cleared and made read-only, which
        /// keeps it consistent with CheckInsQueryExpZy skipping that group.
        /// </summary>
        private void ZyOperator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (zyOperator.SelectedItem != null)
            {
                if (zyOperator.SelectedIndex == 0)
                {
                    zyContent.Text = string.Empty;
                    zyContent.IsReadOnly = true;
                }
                else
                {
                    zyContent.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Turning the gldx group off clears both the display text and the ids in Tag, so stale ids
        /// cannot reach slot 14.
        /// </summary>
        private void GldxOperator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (gldxOperator.SelectedItem != null)
            {
                if (gldxOperator.SelectedIndex == 0)
                {
                    btnSeleteGldx.IsEnabled = false;
                    gldxContent.Text = string.Empty;
                    gldxContent.Tag = null;
                }
                else
                {
                    btnSeleteGldx.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Same as the gldx handler: index 0 disables the picker and clears both Text and Tag.
        /// </summary>
        private void KmOperator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (kmOperator.SelectedItem != null)
            {
                if (kmOperator.SelectedIndex == 0)
                {
                    btnSeleteKm.IsEnabled = false;
                    kmContent.Text = string.Empty;
                    kmContent.Tag = null;
                }
                else
                {
                    btnSeleteKm.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Same as the zy handler for the je content box.
        /// </summary>
        private void JeOperator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (jeOperator.SelectedItem != null)
            {
                if (jeOperator.SelectedIndex == 0)
                {
                    jeContent.Text = string.Empty;
                    jeContent.IsReadOnly = true;
                }
                else
                {
                    jeContent.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// 立刻生效checkbox选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IsAuditConfirm_Checked(object sender, RoutedEventArgs e)
        {
            // When checked, both dates are cleared and locked, matching BtnSubmit_Click, which
            // omits the date elements in that case. The else branch re-enables them without
            // restoring values.
            if (isAuditConfirm.IsChecked.GetValueOrDefault())
            {
                beginTime.SelectedDate = null;
                endTime.SelectedDate = null;
                beginTime.IsEnabled = false;
                endTime.IsEnabled = false;
            }
            else
            {
                beginTime.IsEnabled = true;
                endTime.IsEnabled = true;
            }
        }


        #endregion
        /// <summary>
        /// Runs last in both constructors. It locks the whole editor when isSee is true; in that
        /// mode the list handlers above never turn the edit buttons back on.
        /// </summary>
        private void initView() { 

        // Submit is collapsed rather than disabled, so a read-only view offers only cancel.
        if (isSee) {
                queryExpName.IsEnabled = false;
                beginTime.IsEnabled = false;
                endTime.IsEnabled = false;
                isAuditConfirm.IsEnabled = false;
                btnAnd.IsEnabled = false;
                btnDelAll.IsEnabled = false;
                btnDelOne.IsEnabled = false;
                btnIns.IsEnabled = false;
                btnLeft.IsEnabled = false;
                btnMoveDown.IsEnabled = false;
                btnMoveUp.IsEnabled = false;
                btnOr.IsEnabled = false;
                btnRight.IsEnabled = false;
                btnSeleteGldx.IsEnabled = false;
                btnSeleteKm.IsEnabled = false;
                btnSubmit.Visibility = Visibility.Collapsed;
                zyOperator.IsEnabled = false;
                zyContent.IsEnabled = false;
                jdDire.IsEnabled = false;
                kmOperator.IsEnabled = false;
                gldxOperator.IsEnabled = false;
                jeOperator.IsEnabled = false;
                jeContent.IsEnabled = false;
            
        }        
}

        /// <summary>
        /// Keeps only digits (main row and keypad), decimal point, minus, editing and navigation
        /// keys and Tab; every other key is marked handled so it never reaches the box.
        /// </summary>
        private void jeContent_KeyDown(object sender, KeyEventArgs e)
        {
            List<Key> keys = new List<Key> { 
Key.NumPad0,Key.NumPad1,Key.NumPad2,Key.NumPad3,Key.NumPad4,
Key.NumPad5,Key.NumPad6,Key.NumPad7,Key.NumPad8,Key.NumPad9,
Key.D0,Key.D1,Key.D2,Key.D3,Key.D4,Key.D5,Key.D6,Key.D7,Key.D8,Key.D9,
Key.Decimal,Key.Subtract,Key.OemPeriod,Key.OemMinus,
Key.Back,Key.Delete,Key.Left,Key.Right,Key.Home,Key.End,Key.Tab};
            // Keys pressed with exactly the Control modifier pass through, e.g. Ctrl+V. Pasted
            // text is still checked by decimal.Parse in CheckInsQueryExpJe.
            if (keys.IndexOf(e.Key) <0 && Keyboard.Modifiers != ModifierKeys.Control)

            { e.Handled = true; }        
        }       
    }
}
