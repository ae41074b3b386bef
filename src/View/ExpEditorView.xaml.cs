/*
 * Code-behind for a Telerik dialog that edits the expression held in the view model's
 * CurrentEditExpression: its expression items, analysis items, start date, and whether it applies
 * to all units or to specific units and/or a specific range. Most button handlers pass their work
 * to the injected IExpController, while the view switches controls on and off according to the
 * window mode and the scope choices. BtnOk_Click runs a chain of checks that stops at the first
 * failure, each failure showing its own prompt; only when all pass does it mark the expression
 * valid, call updateExpContent and close the parent RadWindow with DialogResult true. The
 * WindowType mode decides which controls are shown and which conflict check CheckRange runs. Some
 * of those checks hand the controller a callback that repeats the same commit-and-close steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.Portal.Common.UnityModel.View;
using PrileVex.Portal.Common.UnityModel.Control;
using System.Text;
using PrileVex.AM.Rule.Helper;
using Telerik.Windows.Controls;

using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using Telerik.Windows.Controls.GridView;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Enum;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.Common;
using PrileVex.AM.Models.Misc;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View
{
    public partial class ExpEditorView : UserControl, IExpEditorView, IViewBase
    {
        /// <summary>
        /// Set once in the constructor; it supplies ViewModel and receives every editing action
        /// from the buttons.
        /// </summary>
        private readonly IExpController controller;

        /// <summary>
        /// Opens the dialog in Manager mode. InitializeComponent must run first because the later
        /// steps touch named controls, and ViewModel must be assigned before DisableSpecialRange,
        /// which reads ViewModel.IsViewReadOnly and CurrentEditExpression.
        /// </summary>
        public ExpEditorView(IExpController expController)
        {
            InitializeComponent();
            controller = expController;
            ViewModel = controller.ViewModel;
            DisableButtons();
            DisableSpecialRange(false);
            this.IsClickOk = false;
            selectCompanyMainView.IsViewReadOnly = ViewModel.IsViewReadOnly;
            selectCompanyMainView.Init(CompanyDataSourceType.CertainCompanies, null, false, ViewModel.CurrentEditExpression.companyList, null);
            // The hint is shown when the expression has stored units but the selector ends up with
            // none selected; SelectCompanyMainView_SelectionChanged hides it again.
            if (selectCompanyMainView.SelectedCompanyNames.Count == 0 && ViewModel.CurrentEditExpression.companyList.list.Count > 0)
                txtInfo.Visibility = Visibility.Visible;
            // DataContext is set to null first so that bindings see a change even if the same
            // object is already in place.
            this.DataContext = null;
            this.DataContext = ViewModel;
            // The mode is set last, so its setter's visibility changes override anything set up
            // above.
            this.WindowType = ExpEditorViewWindowType.Manager;
        }

        /// <summary>
        /// Unlike the Manager constructor, this one does not copy IsViewReadOnly to the unit
        /// selector and does not clear DataContext first; in See mode the WindowType setter still
        /// makes the selector read-only.
        /// </summary>
        public ExpEditorView(IExpController expController, ExpEditorViewWindowType winType)
        {            
            InitializeComponent();
            controller = expController;
            ViewModel = controller.ViewModel;
            DisableButtons();
            DisableSpecialRange(false);
            this.IsClickOk = false;
            selectCompanyMainView.Init(CompanyDataSourceType.CertainCompanies, null, false, ViewModel.CurrentEditExpression.companyList, null);
            if (selectCompanyMainView.SelectedCompanyNames.Count == 0 && ViewModel.CurrentEditExpression.companyList.list.Count > 0)
                txtInfo.Visibility = Visibility.Visible;
            this.DataContext = ViewModel;
            this.WindowType = winType;
        }

        private ExpEditorViewWindowType windowType;
        /// <summary>
        /// The setter changes only the controls named in the case that matches. A later switch to
        /// Manager or SaveAs therefore does not bring back controls hidden or disabled by See.
        /// </summary>
        public ExpEditorViewWindowType WindowType
        {
            get
            {
                return this.windowType;
            }
            set
            {
                this.windowType = value;
                switch (windowType)
                {
                    case ExpEditorViewWindowType.See:
                        this.btnModifyName.Visibility = Visibility.Collapsed;
                        this.btnFetchSet.Visibility = Visibility.Collapsed;
                        this.btnAddAnalyseItem.Visibility = Visibility.Collapsed;
                        this.btnModifyAnalyseItem.Visibility = Visibility.Collapsed;
                        this.btnDeleteAnalyseItem.Visibility = Visibility.Collapsed;
                        this.rbApplayAll.IsEnabled = false;
                        this.rbApplaySpecial.IsEnabled = false;
                        this.chkApplySpecialCompany.IsEnabled = false;
                        this.chkApplySpecialRange.IsEnabled = false;
                        this.txtSpecialRange.IsEnabled = false;
                        // In See mode the range button stays enabled when the expression already
                        // uses a special range, so the range can still be opened; BtnSelectRange
                        // then passes isRead as true.
                        if (!this.controller.ViewModel.CurrentEditExpression.isApplySpecialRange)
                        {
                            this.btnSelectRange.IsEnabled = false;
                        }
                        selectCompanyMainView.IsViewReadOnly = true;
                        this.btnSelectVerify.Visibility = Visibility.Collapsed;
                        this.btnOk.Visibility = Visibility.Collapsed;
                        this.dateStart.IsEnabled = false;
                        break;
                    case ExpEditorViewWindowType.Manager:
                        this.btnSelectVerify.Visibility = Visibility.Collapsed;
                        break;
                    case ExpEditorViewWindowType.SaveAs:
                        this.btnSelectVerify.Visibility = Visibility.Visible;
                        break;
                    default:
                        this.btnSelectVerify.Visibility = Visibility.Collapsed;
                        break;
                }
            }
        }

        /// <summary>
        /// Set to true only after a successful commit, either in BtnOk_Click or in a controller
        /// callback; BtnCancel_Click sets it to false.
        /// </summary>
        private bool isClickOk;

        public bool IsClickOk
        {
            get { return isClickOk; }
            set { isClickOk = value; }
        }

        private IRuleViewModel viewModel;

        public IRuleViewModel ViewModel
        {
            get { return viewModel; }
            set { viewModel = value; }
        }
        #region IViewBase 成员

        void IViewBase.Refresh()
        {

        }

        void IViewBase.SizeChange()
        {

        }

        /// <summary>
        /// Forwards to the control's own FrameworkElement.Name.
        /// </summary>
        string IViewBase.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        #endregion

        /// <summary>
        /// 新增分析项
        /// </summary>
        private void BtnAddAnalyseItem_Click(object sender, RoutedEventArgs e)
        {
            controller.AddExpAnalyseItem();
        }

        /// <summary>
        /// 修改分析项
        /// </summary>
        private void BtnModifyAnalyseItem_Click(object sender, RoutedEventArgs e)
        {
            // The modify and delete buttons are enabled only while the grid has a selection
            // (DisableButtons and GridExpressionAnalyseItem_SelectionChanged), which keeps resData
            // set.
            ExpAnalyseItem resData = (ExpAnalyseItem)this.gridExpressionAnalyseItem.SelectedItem;
            controller.ModifyExpAnalyseItem(resData);
        }

        /// <summary>
        /// 删除分析项
        /// </summary>
        private void BtnDeleteAnalyseItem_Click(object sender, RoutedEventArgs e)
        {
            ExpAnalyseItem resData = (ExpAnalyseItem)this.gridExpressionAnalyseItem.SelectedItem;
            controller.DeleteExpAnalyseItem(resData);
        }

        /// <summary>
        /// 设置适用单位，继续设置具体设置方式由单位列表编辑器子界面实现
        /// </summary>
        private void BtnSelectCompany_Click(object sender, RoutedEventArgs e)
        {            
            controller.SetApplyCompanyList();
        }

        /// <summary>
        /// 设置适用范围
        /// </summary>
        private void BtnSelectRange_Click(object sender, RoutedEventArgs e)
        {
            // isRead is true only in See mode. The callback writes the chosen range's rangeDes
            // into txtSpecialRange, the text that ValidateSpecial later requires to be non-empty.
            bool isRead = windowType == ExpEditorViewWindowType.See;
            controller.SetApplyRange(arg =>
            {
                if (arg != null && arg is ApplyRange)
                {
                    this.txtSpecialRange.Text = ((ApplyRange)arg).rangeDes;
                }
            }, isRead);

        }

        /// <summary>
        /// 修改表达式项名称
        /// </summary>
        private void BtnModifyName_Click(object sender, RoutedEventArgs e)
        {
            // btnModifyName is enabled only while gridExpressionItem has a selected row.
            ExpressionItem resData = (ExpressionItem)this.gridExpressionItem.SelectedItem;
            controller.ModifyExpItemName(resData);
        }

        /// <summary>
        /// 设置取数
        /// </summary>
        private void BtnFetchSet_Click(object sender, RoutedEventArgs e)
        {
            controller.SetFetchExp();
        }

        /// <summary>
        /// 确定表达式的设置
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // An empty start date passes this check; only text that is non-empty and not a valid
            // date blocks OK.
            if (!string.IsNullOrEmpty(this.dateStart.DateTimeText) && !StringUtil.IsValidDate(dateStart.DateTimeText))
            {
                Dialogs.Prompt("请设置有效的启用时间");
                return;
            }
            if (!ValidateCurVerify())
            {
                return;
            }
            else if (!ValidateExp())
            {
                return;
            }
            // Commit steps, reached only after every check has passed. The parent must be the
            // RadWindow itself, or the casts below throw.
            ViewModel.CurrentEditExpression.IsValidate = true;
            this.controller.updateExpContent();
            this.IsClickOk = true;
            ((RadWindow)this.Parent).DialogResult = true;
            ((RadWindow)this.Parent).Close();
        }

        /// <summary>
        /// 验证所有项
        /// </summary>
        /// <returns></returns>
        private bool ValidateExp()
        {
            bool flag = true;
            // The expression needs at least one expression item, which the fetch settings produce,
            // before any other rule is checked.
            if (!(this.gridExpressionItem.Items.Count > 0))
            {
                Dialogs.Prompt("表达式没有设置，请单击“取数设置”按钮进行设置。");
                return false;
            }
            else if (!ValidateSpecial())
            {
                return false;
            }
            else if (!ValidateExpAnalyseItem())
            {
                return false;
            }
            else if (!CheckRange(windowType))
            {
                return false;
            }
            // Last check: the controller must confirm the apply range for this expId.
            if (!this.controller.ValidateApplyRangeByExp(ViewModel.CurrentEditExpression.expId))
            {
                Dialogs.Prompt("适用范围未验证。");
                return false;
            }
            return flag;
        }

        /// <summary>
        /// 验证当前复制到目录选择项
        /// </summary>
        /// <returns></returns>
        private bool ValidateCurVerify()
        {
            // The verify method to copy into must be chosen (non-empty verifyName) only when
            // IsFirstDataCenter is false; otherwise the check always passes.
            bool flag = true;
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                if (ViewModel.CurrentEditExpression.verifyName.Equals(string.Empty))
                {
                    Dialogs.Prompt("请选择复制到其他非上级下发的稽核方法下。");
                    return false;
                }
            }
            return flag;
            
        }

        /// <summary>
        /// 适用范围验证，避免适用范围冲突
        /// </summary>
        /// <param name="expEditorViewWindowType"></param>
        /// <returns></returns>
        private bool CheckRange(ExpEditorViewWindowType expEditorViewWindowType)
        {
            bool checkFlag = true;

            // In Manager mode, or when the target verify method is the one selected in the tree,
            // the check runs against the in-memory expression list. A SaveAs into another verify
            // method checks against that method's expressions taken from the controller. Any other
            // case, such as See with a different verifyId, passes.
            if (expEditorViewWindowType == ExpEditorViewWindowType.Manager
                || ViewModel.CurrentEditExpression.verifyId == ViewModel.CurrentTreeNodeRuleVerify.verifyId)
            {
                //检查是否本界面新增修改的表达式对不同适用范围的表达式是否冲突
                if (!CheckApply() || !CheckApplyAllCompany())
                {
                    return false;
                }
            }
            else if (expEditorViewWindowType == ExpEditorViewWindowType.SaveAs)//表达式另存为
            {
                var exp = this.ViewModel.CurrentEditExpression;
                // Dates go to the controller as text in the "yyyy-MM-dd" pattern, the same pattern
                // every check in this view uses.
                string applyBeginDate = exp.applyBeginDate.ToString("yyyy-MM-dd");
                //另存为的稽核方法
                var verify = this.controller.GetRuleVerify(exp.verifyId);
                //取出当前光标选中项指向的稽核方法下的所有子表达式
                IBusinessDataSetObject<Expression> expList = this.controller.GetExpressionList(verify);
                // Short-circuit: the unit check runs only if the range check passes, and the
                // all-units date check only if both pass.
                if (!CheckApplySpecialRange(exp, expList) || !CheckApplySpecialCompany(exp, expList))
                {
                    return false;
                }
             // The callback ignores its isClick argument and repeats the commit-and-close steps of
             // BtnOk_Click.
             return this.controller.CheckExpApplyDateByAllCompany(expList, applyBeginDate, (isClick) =>
                {
                    this.ViewModel.CurrentEditExpression.IsValidate = true;
                    this.controller.updateExpContent();
                    //单击各稽核公式的保存按钮
                    this.IsClickOk = true;
                    ((RadWindow)this.Parent).DialogResult = true;
                    ((RadWindow)this.Parent).Close();
                });
            }
            return checkFlag;
        }

        /// <summary>
        /// 表达式单位范围冲突验证
        /// </summary>
        /// <returns></returns>
        private bool CheckApply()
        {
            Expression curExp = this.ViewModel.CurrentEditExpression;
            // IsEditInMainForm picks between the main form's list and the list of the rule verify
            // being edited; CheckApplyAllCompany makes the same choice.
            var tempExpList = controller.IsEditInMainForm() ? ViewModel.ExpressionList : ViewModel.CurrentEditRuleVerify.expressionList;
            // An expression that does not apply to special cases, or an empty list, has nothing to
            // conflict with.
            if (!curExp.isApplySpecial || tempExpList == null || tempExpList.list.Count <= 0)
            {
                return true;
            }
            else
            {
                //更新状态
                int currentState = curExp.bod.state;
                // others starts empty, with only tempExpList's list settings, and the loop fills it,
                // so each expression appears in it at most once.
                IBusinessDataSetObject<Expression> others = new BusinessDataSetObject<Expression>(tempExpList);
                foreach (Expression exp in tempExpList.list)
                {
                    // The condition parses as state 4 OR (state 8 AND a different expId), because
                    // && binds tighter than ||. With state 4 every expression is copied into others,
                    // as a new expression is not in the list yet; with state 8 the current
                    // expression is left out so it is not checked against itself.
                    if (currentState == 4
                       || currentState == 8
                       && !exp.expId.Equals(curExp.expId))
                    {
                        others.list.Add(exp);
                    }
                }
                // Both checks use the same filtered list, and the unit check runs only if the
                // range check passes.
                return CheckApplySpecialRange(curExp, others) && CheckApplySpecialCompany(curExp, others);
            }
        }

        /// <summary>
        /// Passes unless a special range is set; in that case the controller compares rangeId and
        /// the start date against the given expressions.
        /// </summary>
        private bool CheckApplySpecialRange(Expression curExp, IBusinessDataSetObject<Expression> curExpList)
        {
            //设置特定范围
            if (curExp.isApplySpecialRange)
            {
                string applyDate = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                string rangeId = curExp.rangeId;
                return this.controller.CheckExpApplyRangeByRangeId(curExpList, applyDate, rangeId);
            }
            return true;
        }

        /// <summary>
        /// Passes unless specific units are set; in that case the controller compares the
        /// expression's companyList and start date against the given expressions.
        /// </summary>
        private bool CheckApplySpecialCompany(Expression curExp, IBusinessDataSetObject<Expression> curExpList)
        {
            //设置特定单位
            if (curExp.isApplySpecialCompany)
            {
                string applyDate = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                IBusinessDataSetObject<Company> companyList = curExp.companyList;
                return this.controller.CheckExpApplyDateByCompany(curExpList, applyDate, companyList);
            }
            return true;
        }

        /// <summary>
        /// 业务规则验证：
        /// 在原有的验证公式的基础上：
        /// 1、启用时间相同的公式中，只能有一个公式推广至所有单位
        /// 2、所有单位的具体取值: 代码层次高的优先，最下级覆盖最上级（这点在工具导入时考虑，客户端不再验证）
        /// </summary>
        /// <returns></returns>
        private bool CheckApplyAllCompany()
        {
            // Skips the check when the expression does not apply to all units, when there is no
            // list, or when the state is 1. State 8 uses the local CheckApplyAllComp; any other
            // state goes to the controller together with the commit callback.
            Expression curExp = ViewModel.CurrentEditExpression;
            var tempExpList = controller.IsEditInMainForm() ? ViewModel.ExpressionList : ViewModel.CurrentEditRuleVerify.expressionList;
            int currState = curExp.bod.state;
            if (!curExp.isApplyAllComp || tempExpList == null || tempExpList.list.Count <= 0 || currState == 1)
            {
                return true;
            }
            if (currState == 8)
            {
                return CheckApplyAllComp(curExp, tempExpList);
            }
            else
            {
                string date = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                return this.controller.CheckExpApplyDateByAllCompany(tempExpList, date,(isClick) =>
                {
                    this.ViewModel.CurrentEditExpression.IsValidate = true;
                    this.controller.updateExpContent();
                    //单击各稽核公式的保存按钮
                    this.IsClickOk = true;
                    ((RadWindow)this.Parent).DialogResult = true;
                    ((RadWindow)this.Parent).Close();
                });
            }
        }

        /// <summary>
        /// Reads the controls, not the model, and runs every check without returning early, so one
        /// click can show several prompts. With special cases chosen and both boxes unchecked, only
        /// the "at least one" prompt appears. With the unit box checked and no units selected, and
        /// the range box checked with empty text, two prompts appear.
        /// </summary>
        private bool ValidateSpecial()
        {
            bool flag = true;
            
            if (this.rbApplaySpecial.IsChecked == true)
            {
                if (this.chkApplySpecialCompany.IsChecked == true)
                {
                    // CheckSpecialCompany also writes the selector's units into the model, so the
                    // company list is updated here only when specific units are checked.
                    if (!CheckSpecialCompany())
                        flag = false;
                }
                if (this.chkApplySpecialRange.IsChecked == true)
                {
                    if (this.txtSpecialRange.Text==string.Empty)
                    {
                        Dialogs.Prompt("请设置适用特定范围。");
                        flag = false;
                    }
                   
                }
                if ((this.chkApplySpecialCompany.IsChecked == false && this.chkApplySpecialRange.IsChecked == false))
                {
                    Dialogs.Prompt("请至少设置一项适用特定情况。");
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// 单位范围包含且启用时间相同，则必须有一条推广至所有单位的表达式
        /// </summary>
        /// <param name="curExp"></param>
        /// <param name="curExpList"></param>
        /// <returns></returns>
        private bool CheckApplyAllComp(Expression curExp, IBusinessDataSetObject<Expression> curExpList)
        {
            // The expression itself is skipped by expId. A conflict is another expression with an
            // equal applyBeginDate and the same isApplyAllComp value. Since callers reach this
            // only with isApplyAllComp true, that means a second all-units expression starting on
            // the same date.
            foreach (Expression exp in curExpList.list)
            {
                if (exp.expId.Equals(curExp.expId))
                {
                    //是否是对自已的验证
                    continue;
                } 
                if (exp.applyBeginDate == curExp.applyBeginDate 
                    && exp.isApplyAllComp == curExp.isApplyAllComp)
                {
                    string proposedDate = exp.applyBeginDate.ToString("yyyy-MM-dd");
                    Dialogs.Prompt("该适用范围下已经存在启用时间大于等于[" + proposedDate + "]的表达式" + exp.expContent);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 表达式特殊情况单位范围校验
        /// </summary>
        private bool CheckSpecialCompany()
        {
            // The model's unit list is replaced, not merged, by the Clone() results of the
            // selector's selected companies, so running this validation also saves the selection.
            this.ViewModel.CurrentEditExpression.companyList.list.Clear();
            foreach (Company com in selectCompanyMainView.SelectedCompanys.list)
            {
               this.ViewModel.CurrentEditExpression.companyList.list.Add((Company)com.Clone());  
            }
            if (this.ViewModel.CurrentEditExpression.companyList.list.Count == 0) 
            {
                Dialogs.Prompt("请设置适用特定单位。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the result flags are set and the window closed; this handler rolls back no changes
        /// made to the model.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsClickOk = false;
            ((RadWindow)this.Parent).DialogResult = false;
            ((RadWindow)this.Parent).Close();
        }

        private void GridExpressionAnalyseItem_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // When the selection is cleared, SelectedItem is null and CurrentExpAnalyseItem
            // becomes null.
            bool flag = gridExpressionAnalyseItem.SelectedItems.Count > 0;            
            ViewModel.CurrentExpAnalyseItem = (ExpAnalyseItem)this.gridExpressionAnalyseItem.SelectedItem;
            this.btnDeleteAnalyseItem.IsEnabled = flag;
            this.btnModifyAnalyseItem.IsEnabled = flag;
        }

        private void GridExpressionItem_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            bool flag = gridExpressionItem.SelectedItems.Count > 0;            
            this.btnModifyName.IsEnabled = flag;
        }

        private void RbApplaySpecial_Checked(object sender, RoutedEventArgs e)
        {
            // Scope controls are re-enabled only in Manager and SaveAs, so in See mode they stay
            // disabled.
            if (windowType == ExpEditorViewWindowType.Manager || windowType == ExpEditorViewWindowType.SaveAs)
            {
                this.DisableSpecialRange(this.rbApplaySpecial.IsChecked == true);
            }
            // Leaving special cases clears both checkboxes, the model's unit list and the range
            // text, so old special settings are not kept with an all-units choice.
            if (this.rbApplaySpecial.IsChecked == false)
            {
                this.chkApplySpecialCompany.IsChecked = false;
                this.ViewModel.CurrentEditExpression.companyList.list.Clear();
                this.chkApplySpecialRange.IsChecked = false;
                this.txtSpecialRange.Text = string.Empty;

            }
        }

        private void ChkApplySpecialCompany_Checked(object sender, RoutedEventArgs e)
        {
            // The unit selector can be used only while its checkbox is checked.
            this.selectCompanyMainView.IsEnabled = this.chkApplySpecialCompany.IsChecked == true;  
        }

        private void ChkApplySpecialRange_Checked(object sender, RoutedEventArgs e)
        {
            // The range button follows its checkbox in the same way.
            this.btnSelectRange.IsEnabled = this.chkApplySpecialRange.IsChecked == true;
        }

        /// <summary>
        /// Row-dependent buttons start disabled until a grid selection turns them on.
        /// </summary>
        private void DisableButtons()
        {
            this.btnModifyAnalyseItem.IsEnabled = false;
            this.btnDeleteAnalyseItem.IsEnabled = false;            
            this.btnModifyName.IsEnabled = false;
        }

        /// <summary>
        /// txtSpecialRange is always disabled, because it is filled only by the range dialog's
        /// callback. In read-only mode the checkboxes are disabled, but the selector and range
        /// button stay usable unless the expression applies to all units, so saved special settings
        /// can still be viewed. Otherwise the checkboxes follow isEnabled and each dependent
        /// control follows its checkbox. The constructors pass false, so the checkboxes start
        /// disabled.
        /// </summary>
        private void DisableSpecialRange(bool isEnabled)
        {
            this.txtSpecialRange.IsEnabled = false;
            if (this.ViewModel.IsViewReadOnly)
            {
                this.chkApplySpecialCompany.IsEnabled = false;
                this.chkApplySpecialRange.IsEnabled = false;
                this.selectCompanyMainView.IsEnabled = !ViewModel.CurrentEditExpression.isApplyAllComp;
                this.btnSelectRange.IsEnabled = !ViewModel.CurrentEditExpression.isApplyAllComp;
            }
            else
            {
                this.chkApplySpecialCompany.IsEnabled = isEnabled;
                this.selectCompanyMainView.IsEnabled = this.chkApplySpecialCompany.IsChecked == true;

                this.chkApplySpecialRange.IsEnabled = isEnabled;
                this.btnSelectRange.IsEnabled = this.chkApplySpecialRange.IsChecked == true;
            }
        }

        private bool ValidateExpAnalyseItem()
        {
            var analyseItems = ViewModel.CurrentEditExpression.expAnalyseItemList;
            // A missing or empty analysis-item list passes.
            if (analyseItems == null || analyseItems.list.Count <= 0)
            {
                return true;
            }
            foreach (ExpAnalyseItem analyseItem in analyseItems.list)
            {
                // Stops at the first analysis item that refers to an unknown expression item.
                if (!ValidateExpAnalyseItem(analyseItem))
                {
                    return false;
                }
            }
            return true;
        }

        private bool ValidateExpAnalyseItem(ExpAnalyseItem  expAnalyseItem)
        {
            string enExp = expAnalyseItem.enExp;
            // Splits the English formula into tokens and builds a display formula. Operator and
            // parenthesis tokens are copied as they are; every other token is replaced by the
            // matching item's show name. For example, tokens A, +, B with show names X and Y give
            // "X + Y ". chnExp is written only if every token resolves.
            List<string> resList = FormulaParser.ParseFormula(enExp);
            StringBuilder zhExp = new StringBuilder();
            for (int i = 0; i < resList.Count; i++)
            {
                if ("+-*/()".IndexOf(resList[i]) < 0)
                {
                    if (!ValidateExpAnalyseItem(resList[i], zhExp))
                    {
                        return false;
                    }
                }
                else
                {
                    zhExp.Append(resList[i]).Append(" ");
                }
            }
            expAnalyseItem.chnExp = zhExp.ToString();
            return true;
        }

        /// <summary>
        /// The match is ordinal and case-sensitive on expItemName. Every matching item appends its
        /// show name, so duplicate names append more than once.
        /// </summary>
        private bool ValidateExpAnalyseItem(string expItem, StringBuilder zhExp)
        {
            bool isExist = false;
            var temp = ViewModel.CurrentEditExpression.expressionItemList;
            foreach (ExpressionItem expressItem in temp.list)
            {
                if (expressItem.expItemName.Equals(expItem))
                {
                    isExist = true;
                    zhExp.Append(expressItem.expItemShowName).Append(" ");
                }
            }
            if (!isExist)
            {
                // Shown when an analysis item still refers to an expression item that the current
                // expression no longer has.
                Dialogs.Prompt("由于表达式修改过，分析项中有不存在的表达式项，请调整。");
                return false;
            }
            return true;
        }

        private void BtnSelectVerify(object sender, RoutedEventArgs e)
        {
            // The picker is limited to the expType of the verify method selected in the tree. On
            // OK, its name and id go into the expression, where ValidateCurVerify and CheckRange
            // read them. The button is visible only in SaveAs mode.
            SelectSingleAMRuleVerifyView verifyView = new SelectSingleAMRuleVerifyView();
            verifyView.ShowDialog(this.ViewModel.CurrentTreeNodeRuleVerify.expType, (obj, args) =>
            {
                if (args.DialogResult == true)
                {
                    this.ViewModel.CurrentEditExpression.verifyName = verifyView.SelectedRuleVerify.verifyName;
                    this.ViewModel.CurrentEditExpression.verifyId = verifyView.SelectedRuleVerify.verifyId;
                }
            });
        }

        /// <summary>
        /// See makes the dialog read-only and hides OK; Manager and SaveAs allow editing, and only
        /// SaveAs shows the verify-method picker.
        /// </summary>
        public enum ExpEditorViewWindowType
        {
            See,
            Manager,
            SaveAs
        }

        /// <summary>
        /// 主界面点击任何树节点就会触发SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectCompanyMainView_SelectionChanged(object sender, EventArgs e)
        {
            // Any selection change in the unit selector hides the hint shown by the constructors.
            this.txtInfo.Visibility = Visibility.Collapsed;
        }
    }
}
