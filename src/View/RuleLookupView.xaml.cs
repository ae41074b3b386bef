/*
 * Searches audit rules inside a modal dialog and opens a selected rule for editing. ShowDialog
 * must run first: it stores the rule controller and completion callback that most handlers use,
 * wraps the control in a RadWindow, and loads the data-center list on a later dispatcher pass. The
 * find button validates the dates, key text and search scopes, builds a RuleQuery, then either
 * narrows the previous result or runs a fresh query and attaches audit gist info to each rule
 * before binding gridRule. A double-click, a fast second mouse-up or the modify button reloads the
 * selected rule from its catalog and passes it to the controller's ModifyRule with the stored
 * callback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Telerik.Windows;
using Telerik.Windows.Controls;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule;
using Telerik.Windows.Controls.GridView;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.External;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Common;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Common;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.Rule.Controller;
using PrileVex.Portal.Common.UnityModel.Control;

namespace PrileVex.AM.Rule.View
{
    public partial class RuleLookupView : UserControl, IRuleLookupView
    {
        /// <summary>
        /// 编辑规则窗体
        /// </summary>
        private RadWindow dialogWindow;
        /// <summary>
        /// Assigned only in ShowDialog, so it is null until the dialog has been shown and every
        /// search or modify path depends on that call.
        /// </summary>
        private IRuleController ruleController;
        /// <summary>
        /// Created in the constructor; BtnModify_Click uses it to load the selected rule's verify
        /// list.
        /// </summary>
        private IVerifyController verifyController;
        /// <summary>
        ///  当前选择数据中心树节点
        /// </summary>
        private DataCenter curDataCenter;
        /// <summary>
        /// 查询条件在查询范围内是否已经选择了条件
        /// </summary>
        bool hasCondition = false;
        private IBusinessDataSetObject<PrileVex.AM.Models.Rule.Rule> ruleList = null;
        /// <summary>
        /// 过滤后数据中心树结点
        /// </summary>
        private IBusinessDataSetObject<DataCenter> filteredDataCenterList;

        /// <summary>
        /// 一次鼠标左键弹起事件时间
        /// </summary>
        private DateTime lastLeftButtonUpTime;
        /// <summary>
        /// Completion callback saved by ShowDialog and passed unchanged to ModifyRule each time a
        /// rule is opened.
        /// </summary>
        private OnComplete completeEvent;


        public RuleLookupView()
        {
            InitializeComponent();
            // The final true registers for handled events too, so the grid's double-click still
            // reaches OnCellDoubleClick after the grid has handled it.
            this.gridRule.AddHandler(GridViewCell.CellDoubleClickEvent, (new EventHandler<RadRoutedEventArgs>(OnCellDoubleClick)), true);

            // Placeholder entry with an empty code; GenerateRuleQuery ignores empty codes, so
            // while it is selected the query carries no dataCenterCode filter.
            DataCenter dc = new DataCenter();
            dc.dataCenterCode = string.Empty;
            dc.dataCenterName = "全部数据中心";
            gridDataCenter.SelectedItem = dc;
            this.btnDropDown.Content = "全部数据中心";
            this.verifyController = new VerifyController();
            this.filteredDataCenterList = new BusinessDataSetObject<DataCenter>();

            // These controls are hidden, but cbbValidate still feeds validsign in
            // GenerateRuleQuery through its SelectedIndex.
            this.lblSource.Visibility = Visibility.Collapsed;
            this.btnDropDown.Visibility = Visibility.Collapsed;
            this.lblValidate.Visibility = Visibility.Collapsed;
            this.cbbValidate.Visibility = Visibility.Collapsed;
        }

        #region IRuleLookupView 成员
 
        public void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController,OnComplete completed)
        {
            this.ruleController = ruleController;
            IRuleViewModel viewModel = new RuleViewModel();
            // Outside the first data center, the view model's isSecondVisible is collapsed before
            // it becomes the DataContext.
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                viewModel.isSecondVisible = Visibility.Collapsed;
            }

            this.DataContext = viewModel;
            this.dialogWindow = new RadWindow();
            this.dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.dialogWindow.WindowState = WindowState.Normal;
            this.dialogWindow.CanClose = true;
            this.dialogWindow.ResizeMode = ResizeMode.CanResize;
            this.dialogWindow.Background = new SolidColorBrush(Colors.White);
            this.dialogWindow.Header = "稽核规则查找";
            this.dialogWindow.Content = this;
            // The closed handler is optional; a null argument simply attaches nothing.
            if (window_Closed != null)
            {
                this.dialogWindow.Closed += window_Closed;
            }
            completeEvent = completed;
            
            this.dialogWindow.ShowDialog();
            // The data-center list is assigned through BeginInvoke, so it is bound on a later
            // dispatcher pass after the window is shown.
            this.Dispatcher.BeginInvoke(() =>
            {
                this.gridDataCenter.ItemsSource = ruleController.GetDataCenterList(true).list;

            });
        }

        #endregion

        /// <summary>
        /// 处理规则表中单元格双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnCellDoubleClick(object sender, RadRoutedEventArgs args)
        {
            GridViewCellBase cellbase = args.OriginalSource as GridViewCellBase;
            // Header cells are skipped so that double-clicking a column header does not open the
            // selected rule.
            if (cellbase.GetType() != typeof(GridViewHeaderCell))
            {
                // BtnModify_Click ignores its arguments, so nulls are enough here.
                this.BtnModify_Click(null, null);
            }
        }

        /// <summary>
        /// 查找按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFind_Click(object sender, RoutedEventArgs e)
        {
            #region 验证
            if (!ValidateQueryCondition())
            {
                return;
            }
            #endregion

            RuleQuery ruleQuery;
            // Convert.ToBoolean turns an unset nullable IsChecked into false; find-in-result is
            // used only when it is checked and the previous query returned at least one rule.
            if (Convert.ToBoolean(this.chkFindInResult.IsChecked) && (ruleController.ViewModel.RuleQueryResultList.list).Count > 0)
            {
                ruleQuery = GenerateRuleQuery();
                ruleController.SecondeQueryRule(ruleQuery);
                this.Dispatcher.BeginInvoke(() =>
                {
                    // The grid is rebound from the same RuleQueryResultList that SecondeQueryRule
                    // worked on.
                    this.gridRule.ItemsSource = ruleController.ViewModel.RuleQueryResultList.list;
                    this.gridRule.Rebind();

                });
            }
            else
            {
                // Nested BeginInvoke calls: the query runs on one dispatcher pass and the gist
                // loading and grid binding on a later one, after QueryRule has returned.
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.ruleController.QueryRule(this.GenerateRuleQuery());
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        AuditGistController controller = new AuditGistController();
                        foreach (PrileVex.AM.Models.Rule.Rule info in ruleController.ViewModel.RuleQueryResultList.list)
                        {
                           // One GetAuditGistInfo call per returned rule, using its gistId and
                           // auditGistLobId.
                           info.auditGistInfo= controller.GetAuditGistInfo(info.gistId, info.auditGistLobId);
                        }

                        this.gridRule.ItemsSource = ruleController.ViewModel.RuleQueryResultList.list;
                        this.gridRule.Rebind();
                        // Find-in-result is only enabled when there is a non-empty result to
                        // search within; an empty result disables it again.
                        if ((ruleController.ViewModel.RuleQueryResultList.list).Count > 0)
                        {
                            this.chkFindInResult.IsEnabled = true;
                        }
                        else 
                        {
                            this.chkFindInResult.IsEnabled = false;
                        }
                    });
                });

            }
        }

        /// <summary>
        /// 生成查询条件
        /// </summary>
        /// <returns></returns>
        private RuleQuery GenerateRuleQuery()
        {
            // The same key text goes into every checked scope: key "A01" with rule name and rule
            // number checked sets both ruleName and ruleNO to "A01", while no checked scope sets
            // none.
            RuleQuery ruleQuery = new RuleQuery();
            string key = this.txtKey.Text;
            if (Convert.ToBoolean(this.chkRuleName.IsChecked))
            {
                ruleQuery.ruleName = key;
            }
            if (Convert.ToBoolean(this.chkAuditAim.IsChecked))
            {
                ruleQuery.auditAim = key;
            }
            if (Convert.ToBoolean(this.chkRuleNO.IsChecked))
            {
                ruleQuery.ruleNO = key;
            }

            // Convert.ToDateTime turns an unset date into DateTime.MinValue, which is what reaches
            // the query when no date range was chosen.
            ruleQuery.beginDate = Convert.ToDateTime(this.startDate.SelectedDate);
            ruleQuery.endDate = Convert.ToDateTime(this.endDate.SelectedDate);


            // Maps the combo index down by one: index 0 gives -1, index 1 gives 0, and no
            // selection (-1) gives -2.
            ruleQuery.validsign = this.cbbValidate.SelectedIndex - 1;

            DataCenter dc = this.gridDataCenter.SelectedItem as DataCenter;
            if (dc != null && !string.IsNullOrEmpty(dc.dataCenterCode))
            {
                ruleQuery.dataCenterCode = dc.dataCenterCode;
            }
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                // Queries made outside the first data center always carry isSee = 1.
                ruleQuery.isSee = 1;
            }
            return ruleQuery;
        }
        /// <summary>
        /// 验证查询条件
        /// </summary>
        /// <returns></returns>
        private bool ValidateQueryCondition()
        {
            // Checks run in order and stop at the first failure, each failing check showing its
            // own prompt: dates, then presence of any condition, then scope selection.
            if (!ValidateQueryDateTime())
            {
                return false;
            }
            if (!HasQueryCondition())
            {
                Dialogs.Prompt("请至少输入一个查询条件。", null);
                return false;
            }
            if (!ValidateQueryKeyText())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断是否有查询条件
        /// </summary>
        /// <returns></returns>
        private bool HasQueryCondition()
        {
            // Whitespace-only key text counts as empty.
            if (this.txtKey.Text != null && !string.IsNullOrEmpty(this.txtKey.Text.Trim()))
            {
                return true;
            }
            // A date range counts as a condition only when both ends are set; a one-sided range
            // has already been rejected by ValidateQueryDateTime.
            if (this.startDate.SelectedDate != null && this.endDate.SelectedDate != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 查询条件是否在顶层数据中心选择
        /// </summary>
        /// <returns></returns>
        private bool HasConditionOnTopCenter()
        {
            // Always false outside the first data center; otherwise true when a data center has
            // been picked or the validity combo has a selection.
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                return false;
            }
            if (curDataCenter != null)
            {
                return true;
            }
            if (this.cbbValidate.SelectedItem != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 如果查询关键字不空时，检查查询范围的checkbox是否已经选择至少一个
        /// </summary>
        /// <returns></returns>
        private bool ValidateQueryKeyText()
        {
            if (this.txtKey.Text != null && !string.IsNullOrEmpty(this.txtKey.Text.Trim()))
            {
                // A key with no scope checked is refused, since GenerateRuleQuery would otherwise
                // put the key into no field at all.
                if (!Convert.ToBoolean(this.chkRuleName.IsChecked) && !Convert.ToBoolean(this.chkAuditAim.IsChecked) && !Convert.ToBoolean(this.chkRuleNO.IsChecked))
                {
                    string message = "关键字模糊查询时至少指定一个查询范围(\"规则编号\"、\"规则名称\"、\"稽核要点\")。";
                    Dialogs.Prompt(message, null);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 验证有效日期必须设置起始、终止日期才能查询,并且起始日期小于等于终止日期
        /// </summary>
        /// <returns></returns>
        private bool ValidateQueryDateTime()
        {
            // Both dates empty means no date filter and passes; if only one is set, the checks
            // below prompt for the missing end.
            if (this.startDate.SelectedDate == null && this.endDate.SelectedDate == null)
            {
                //未设置有效日期范围
                return true;
            }
            else//既有时间设置需要验证时间
            {
                // The && short-circuits, so when both dates are bad only the start-date prompt
                // appears.
                if (this.CheckBeginTime() && this.CheckEndTime())
                {
                    //开始时间\结束时间都合法
                    return this.CompareQueryDateTime();
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 验证起始时间是否合法
        /// </summary>
        /// <returns></returns>
        private bool CheckBeginTime()
        {
            bool isBeginCorrect = true;//起始时间是否正确标志
           
            // Typed text that is present but not a valid date is reported first; otherwise an
            // empty selection is reported.
            if (!string.IsNullOrEmpty(this.startDate.DateTimeText) && !StringUtil.IsValidDate(this.startDate.DateTimeText))
            {
                //输入了非法时间
                Dialogs.Prompt("请设置有效的有效开始时间", null);
                this.startDate.Focus();
                isBeginCorrect = false;
            }
            else if (this.startDate.SelectedDate == null)
            {
                //设置了有效日期范围，却没输入开始时间
                this.startDate.Focus();
                Dialogs.Prompt("请设置有效的有效开始时间", null);
                isBeginCorrect = false;
            }
            return isBeginCorrect;
        }

        /// <summary>
        /// 验证结束时间是否合法
        /// </summary>
        /// <returns></returns>
        private bool CheckEndTime()
        {
            bool isEndTimeCorrect = true;//结束时间是否正确标志

            // Same two-step check as CheckBeginTime, applied to the end date.
            if (!string.IsNullOrEmpty(this.endDate.DateTimeText) && !StringUtil.IsValidDate(this.endDate.DateTimeText))
            {
                //输入了非法时间。
                Dialogs.Prompt("请设置有效的有效结束时间", null);
                this.endDate.Focus();
                isEndTimeCorrect = false;
            }
            else if (this.endDate.SelectedDate == null)
            {
                //设置了有效日期范围，却没输入结束时间
                this.endDate.Focus();
                Dialogs.Prompt("请设置有效的有效结束时间", null);
                isEndTimeCorrect = false;
            }
            return isEndTimeCorrect;
        }
        /// <summary>
        /// 验证起始时间是否大于结束时间
        /// </summary>
        /// <returns></returns>
        private bool CompareQueryDateTime()
        {
            // Only a start strictly later than the end is refused; equal dates pass.
            if (Convert.ToDateTime(this.startDate.SelectedDate) > Convert.ToDateTime(this.endDate.SelectedDate))
            {
                //开始时间大于结束时间。
                this.endDate.Focus();
                string message = "\"有效时间\"中的结束时间应晚于开始时间。\r\n请输入正确的开始时间和结束时间。";
                Dialogs.Prompt(message, null);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 修改按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            if (this.gridRule.SelectedItem == null)
            {
                //请选择规则
                Dialogs.Prompt("请选择规则。", null);
            }
            else
            {
                PrileVex.AM.Models.Rule.Rule rule = this.gridRule.SelectedItem as PrileVex.AM.Models.Rule.Rule;
             
                // Finds the catalog tree node holding the rule; the view model's current node and
                // catalog are saved into the Temp properties before being replaced by it.
                TreeNodeInfo info = ruleController.GetCatalogTreeNodeInfoByRule(rule);
             
                ruleController.ViewModel.TempCurrentTreeNodeInfo = ruleController.ViewModel.CurrentTreeNodeInfo;
                ruleController.ViewModel.CurrentTreeNodeInfo = info;
                ruleController.ViewModel.TempCurrentTreeNodeCatalog = ruleController.ViewModel.CurrentTreeNodeCatalog;
                ruleController.ViewModel.CurrentTreeNodeCatalog = (RuleCatalog)info.nodeData;
                // Reloads the catalog's rule list and swaps the search-result object for the
                // instance with the same ruleId from that list; with no match the search-result
                // object is kept.
                ruleController.LoadRuleList(ruleController.ViewModel.CurrentTreeNodeCatalog.catalogId);

                foreach (PrileVex.AM.Models.Rule.Rule r in ruleController.ViewModel.RuleList.list)
                {
                    if (r.ruleId == rule.ruleId)
                    {
                        rule = r;
                        break;
                    }                    
                }

                // The verify list is reloaded for the rule and each entry's expressionList is
                // cleared before editing.
                rule.ruleVerifyList = (BusinessDataSetObject<RuleVerify>)verifyController.GetRuleVerifyList(rule);
                foreach (RuleVerify ruleverify in rule.ruleVerifyList.list)
                {
                    ruleverify.expressionList = null;
                }
                rule.CatalogName = ruleController.GetCatalogNameById(rule.ruleCatalogId);

                // The change log is merged before the rule is handed to ModifyRule together with
                // the stored completion callback.
                rule.MergeChangeLog();
                this.ruleController.ModifyRule(rule,completeEvent);
            }
        }

        /// <summary>
        /// 关闭编辑规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModifyWindow_Closed(object sender, WindowClosedEventArgs e)
        {
            // Only a confirmed close (DialogResult true) copies the edited rule number, name, aim
            // and gist text from the window's Tag back into the selected row.
            if (e.DialogResult == true)
            {
                PrileVex.AM.Models.Rule.Rule modifiedRule = (sender as RadWindow).Tag as PrileVex.AM.Models.Rule.Rule;

                PrileVex.AM.Models.Rule.Rule selected = this.gridRule.SelectedItem as PrileVex.AM.Models.Rule.Rule;
                selected.ruleNo = modifiedRule.ruleNo;
                selected.ruleName = modifiedRule.ruleName;
                selected.auditAim = modifiedRule.auditAim;
                selected.auditGistInfo.auditGist = modifiedRule.auditGistInfo.auditGist;

                this.gridRule.Rebind();
            }
        }

        /// <summary>
        /// 取消查找按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.dialogWindow.Close();
        }

        private void GridDataCenter_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            // Picking a data center closes the drop-down; clearing the selection resets
            // curDataCenter but leaves the button caption unchanged.
            if (this.btnDropDown.IsOpen)
            {
                this.btnDropDown.IsOpen = false;
            }
            if (this.gridDataCenter.SelectedItem == null)
            {
                curDataCenter = null;
            }
            else
            {
                curDataCenter = this.gridDataCenter.SelectedItem as DataCenter;
                this.btnDropDown.Content = curDataCenter.dataCenterName;
            }
        }
        /// <summary>
        /// 当关闭了结果中查找时，disable此checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkFindInResult_Unchecked(object sender, RoutedEventArgs e)
        {
            // Once unchecked the box stays disabled until a fresh query returns results and
            // BtnFind_Click enables it again.
            this.chkFindInResult.IsEnabled = false;
        }
        /// <summary>
        /// 实现单元格双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridRule_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Two left-button releases within 300 ms count as a double-click: releases at 0 ms and
            // 250 ms open the rule, 400 ms apart do not. The field starts at DateTime.MinValue, so
            // the first release never triggers.
            TimeSpan clockTime = DateTime.Now - this.lastLeftButtonUpTime;
            this.lastLeftButtonUpTime = DateTime.Now;
            if (clockTime.TotalMilliseconds <= 300)
            {
                this.BtnModify_Click(null, null);
            }
        }
        /// <summary>
        /// 按下回车键进行查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtKeyName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in this box filters the data-center list, not the rule search.
            if (e.Key == Key.Enter)
            {
                this.Find_Click(null, null);
            }
        }
        /// <summary>
        /// 查找按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Find_Click(object sender, RoutedEventArgs e)
        {
            // Empty or whitespace text restores the full data-center list from the view model.
            if (string.IsNullOrEmpty(this.txtKeyName.Text.Trim()))
            {
                this.gridDataCenter.ItemsSource = ruleController.ViewModel.DataCenterList.list;
                this.gridDataCenter.Rebind();
            }
            else
            {
                string keyWord = this.txtKeyName.Text.Trim();
                // The filtered list object is reused and cleared on each search; matching is an
                // ordinal, case-sensitive substring test on the data-center name.
                this.filteredDataCenterList.list.Clear();
                foreach (DataCenter dc in ruleController.ViewModel.DataCenterList.list)
                {
                    if (dc.dataCenterName.Contains(keyWord))
                    {
                        this.filteredDataCenterList.list.Add(dc);
                    }
                }
                this.gridDataCenter.ItemsSource = this.filteredDataCenterList.list;
                this.gridDataCenter.Rebind();
            }
        }
        /// <summary>
        /// 当规则被选中时，更改修改按钮的内容为"修改"或"查看"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridRule_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (this.gridRule.SelectedItem == null)
            {
                return;
            }
            PrileVex.AM.Models.Rule.Rule rule = this.gridRule.SelectedItem as PrileVex.AM.Models.Rule.Rule;
            // Rules needing download, already downloaded or stopped get the view caption; all
            // others get the modify caption.
            if (rule.isNeedDown || rule.isAlreadyDown || rule.isStop)
            {
                this.btnModify.Content = "查看";
            }
            else
            {
                 this.btnModify.Content = "修改";            
            }
        }

    }
}
