/*
 * Edits one expression held in the controller's view model, choosing which condition controls to
 * show from the current tree node's expType and seeding the company selector from the expression's
 * company list. For expType 3, 5, 6 and 7 the condition is a named query shown in txtConditonName;
 * any other expType uses the audit gist box. BtnAuditGist_Click opens a picker dialog for that
 * type, and the dialog callbacks write ids and text straight into CurrentEditExpression. The OK
 * button copies the selected companies, then runs CheckInput, ValidateSpecial and CheckRange in
 * that order before assigning ids and closing the hosting RadWindow with DialogResult true. Some
 * overlap checks hand the controller a callback that marks the expression valid and closes the
 * window itself, so Parent must be a RadWindow whenever those paths run.
 */
namespace PrileVex.AM.Rule.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;
    using PrileVex.AM.CommonModule.Controller;
    using PrileVex.AM.CommonModule.Controller.Interface;
    using PrileVex.AM.CommonModule.Helper;
    using PrileVex.AM.CommonModule.View;
    using PrileVex.AM.Common.Context;
    using PrileVex.AM.Common.Dialog;
    using PrileVex.AM.Common.Enum;
    using PrileVex.AM.Common.Guid;
    using PrileVex.AM.Models.Common;
    using PrileVex.AM.Models.Misc;
    using PrileVex.AM.Models.Project;
    using PrileVex.AM.Models.Rule;
    using Expression = PrileVex.AM.Models.Rule.Expression;
    using PrileVex.AM.Rule.Controller.Interface;
    using PrileVex.AM.Rule.View.Interface;
    using PrileVex.AM.ServiceProxy;
    using PrileVex.AM.ServiceProxy.Interface;
    using PrileVex.Portal.Common.UnityModel.Control;
    using PrileVex.Portal.Common.UnityModel.View;
    using PrileVex.RIA.Base.BO.Generic;

    /// <summary>
    /// 文件式表达式编辑View
    /// </summary>
    public partial class ExpFileEditView : UserControl, IExpFileEditView
    {
        /// <summary>
        /// Set once in the constructor; supplies the view model, name lookups and every overlap
        /// check against other expressions.
        /// </summary>
        private readonly IExpController controller;

        /// <summary>
        /// Backing field for WindowType; handlers read it to open dialogs read-only in See mode and
        /// to pick the branch in CheckRange.
        /// </summary>
        private ExpEditorView.ExpEditorViewWindowType windowType;
        /// <summary>
        /// Stays false until the SaveAs callback in CheckRange sets it just before closing the
        /// window.
        /// </summary>
        private bool isClickOk;
        private IRuleViewModel viewModel;
        private string stringutil;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="expController">控制器</param>
        public ExpFileEditView(IExpController expController)
        {
            // Must run first, because the following steps and the WindowType setter touch named
            // controls.
            this.InitializeComponent();
            this.controller = expController;
            // Assigned before the rest of the constructor because DisableSpecialRange and the
            // expType branches read ViewModel.
            this.ViewModel = this.controller.ViewModel;
            this.DisableButtons();
            // Passing false means that in an editable view model both special check boxes start
            // disabled until RbApplaySpecial_Checked enables them.
            this.DisableSpecialRange(false);
            this.IsClickOk = false;

            // For expType 3 the displayed name comes from querySchemeId, and it is looked up only
            // when that id is non-empty; otherwise the box stays blank.
            if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 3)
            {
                this.lblFileQuery.Visibility = Visibility.Collapsed;
                this.txtAuditGist.Visibility = Visibility.Collapsed;

                this.lblList.Visibility = Visibility.Visible;
                this.txtConditonName.Visibility = Visibility.Visible;
    
                if (!string.IsNullOrEmpty(this.ViewModel.CurrentEditExpression.querySchemeId))
                {
                    this.txtConditonName.Text = this.controller.GetConditonName(this.ViewModel.CurrentEditExpression.querySchemeId);
                }
            }
            else if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 5 || this.ViewModel.CurrentTreeNodeRuleVerify.expType == 6 || this.ViewModel.CurrentTreeNodeRuleVerify.expType == 7)
            {
                this.lblFileQuery.Visibility = Visibility.Collapsed;
                this.txtAuditGist.Visibility = Visibility.Collapsed;

                this.lblList.Visibility = Visibility.Visible;
                this.txtConditonName.Visibility = Visibility.Visible;

                if (!string.IsNullOrEmpty(this.ViewModel.CurrentEditExpression.queryExpId))
                {
                    this.txtConditonName.Text = this.controller.GetQueryExpFullName(this.ViewModel.CurrentEditExpression.queryExpId);
                }
            }
            else
            {
                this.lblFileQuery.Visibility = Visibility.Visible;
                this.txtAuditGist.Visibility = Visibility.Visible;

                this.lblList.Visibility = Visibility.Collapsed;
                this.txtConditonName.Visibility = Visibility.Collapsed;
            }

            // BtnOk_Click and CheckSpecialCompany later read SelectedCompanys back from this
            // selector to rebuild the expression's company list.
            this.selectCompanyMainView.Init(CompanyDataSourceType.UserDefine, null, false, this.ViewModel.CurrentEditExpression.companyList, null);

            // 设置预览功能
            this.WindowType = ExpEditorView.ExpEditorViewWindowType.Manager;

            // 绑定 DataContext
            this.DataContext = this.ViewModel;

            // The warning shows when the expression holds companies but the selector resolved no
            // names for them; selectCompanyMainView_SelectionChanged hides it as soon as the
            // selection changes.
            if (selectCompanyMainView.SelectedCompanyNames.Count == 0 && ViewModel.CurrentEditExpression.companyList.list.Count>0)
                txtInfo.Visibility = Visibility.Visible;

        }

        #region 公共属性
        /// <summary>
        /// 表达式编辑框类型
        /// </summary>
        public ExpEditorView.ExpEditorViewWindowType WindowType
        {
            get
            {
                return this.windowType;
            }

            // The setter applies control states immediately. See mode disables every input and
            // hides OK and verify selection, and the other cases do not re-enable what See
            // disabled.
            set
            {
                this.windowType = value;

                switch (this.windowType)
                {
                    case ExpEditorView.ExpEditorViewWindowType.See:
                        this.txtAuditGist.IsEnabled = false;
                        this.txtConditonName.IsEnabled = false;
                        this.rbApplayAll.IsEnabled = false;
                        this.rbApplaySpecial.IsEnabled = false;
                        this.chkApplySpecialCompany.IsEnabled = false;
                        this.chkApplySpecialRange.IsEnabled = false;
                        this.txtSpecialRange.IsEnabled = false;
                        this.dateStart.IsEnabled = false;                       
                        this.btnSelectVerify.Visibility = Visibility.Collapsed;
                        this.btnOk.Visibility = Visibility.Collapsed;

                        this.selectCompanyMainView.IsViewReadOnly = true;
                        // In See mode the condition button is hidden only for expType 4; the other
                        // types keep it, and their dialogs open read-only.
                        if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 4)
                        {
                            this.btnAuditGist.Visibility = Visibility.Collapsed;
                        }
                        break;
                    case ExpEditorView.ExpEditorViewWindowType.SaveAs:
                        this.btnSelectVerify.Visibility = Visibility.Visible;
                        break;
                    // Any mode not listed falls through to the Manager case and hides the verify
                    // selection button.
                    default:
                    case ExpEditorView.ExpEditorViewWindowType.Manager:
                        this.btnSelectVerify.Visibility = Visibility.Collapsed;
                        break;
                }
            }
        }

        /// <summary>
        /// Reset to false in the constructor and set true only by the SaveAs callback in
        /// CheckRange, so callers can tell whether that callback closed the window.
        /// </summary>
        public bool IsClickOk
        {
            get { return isClickOk; }
            set { isClickOk = value; }
        }

        public IRuleViewModel ViewModel
        {
            get { return viewModel; }

            set { viewModel = value; }
        }

        #endregion 公共属性

        #region 公共方法

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// 设置表达式内容
        /// </summary>
        public void SizeChange()
        {
        }

        #endregion 公共方法

        #region 选择适用单位

        /// <summary>
        /// Delegates entirely to the controller; the view reads no result here.
        /// </summary>
        private void BtnSelectCompany_Click(object sender, RoutedEventArgs e)
        {
            this.controller.SetApplyCompanyList();
        }

        #endregion 选择适用单位

        #region 选择特定适用范围

        private void BtnSelectRange_Click(object sender, RoutedEventArgs e)
        {
            // The range dialog opens read-only when the window is in See mode.
            bool isView = WindowType == ExpEditorView.ExpEditorViewWindowType.See;
            this.controller.SetApplyRange(arg =>
                {
                    // The description is shown only for an ApplyRange argument; null or any other
                    // type leaves txtSpecialRange unchanged.
                    if (arg != null && arg is ApplyRange)
                    {
                        txtSpecialRange.Text = ((ApplyRange)arg).rangeDes;
                    }
                }
                , isView);
        }

        #endregion 选择特定适用范围

        #region 确认

        /// <summary>
        /// The order matters: companies are copied first so the checks see the current selection,
        /// and ids and text are written only after every check passes.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The expression's list is cleared and refilled with clones of the selected companies.
            // A failed check below returns early but leaves this new list in place.
            if (this.chkApplySpecialCompany.IsChecked == true)
            {
                ViewModel.CurrentEditExpression.companyList.list.Clear();
                foreach (Company company in selectCompanyMainView.SelectedCompanys.list)
                    ViewModel.CurrentEditExpression.companyList.list.Add((Company)company.Clone());
            }

            // Short-circuits, so the first failing check stops the rest. Each check shows its own
            // prompt before returning false.
            if (!this.CheckInput() || !this.ValidateSpecial() || !this.CheckRange(this.windowType))
            {
                return;
            }

            // Runs before the apply data is cleared, so an expType 4 gist gets its state and id
            // even for apply-all expressions.
            this.SetId();

            // Apply-all discards the company list, applyRange and rangeId, so no special settings
            // are saved with it.
            if (this.rbApplayAll.IsChecked == true)
            {
                this.controller.ViewModel.CurrentEditExpression.companyList.list.Clear();
                this.controller.ViewModel.CurrentEditExpression.applyRange = null;
                this.controller.ViewModel.CurrentEditExpression.rangeId = string.Empty;
            }
            // expType 4 stores the gist box text as formula and content; every other type stores
            // the displayed condition name.
            if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 4)
            {
                this.setExpContentAndFormula(this.txtAuditGist.Text);
            }
            else
            {
                this.setExpContentAndFormula(this.txtConditonName.Text);
            }
            // Reached only when every check returned true; a controller callback from CheckRange
            // may instead close the window on its own path.
            ViewModel.CurrentEditExpression.IsValidate = true;
            ((RadWindow)this.Parent).DialogResult = true;
            ((RadWindow)this.Parent).Close();
        }

        /// <summary>
        /// In Manager mode, or when the expression still belongs to the tree node's verify, the
        /// expression is checked against the working list. In SaveAs to another verify, it is
        /// checked against the target verify's expressions fetched through the controller. Any
        /// other case, such as See mode with a different verify, returns true.
        /// </summary>
        private bool CheckRange(ExpEditorView.ExpEditorViewWindowType expEditorViewWindowType)
        {
            bool result = true;
            if (expEditorViewWindowType == ExpEditorView.ExpEditorViewWindowType.Manager || this.ViewModel.CurrentEditExpression.verifyId == this.ViewModel.CurrentTreeNodeRuleVerify.verifyId)
            {
                if (!this.CheckApply() || !this.CheckApplyAllCompany())
                {
                    result = false;
                }
            }
            else if (expEditorViewWindowType == ExpEditorView.ExpEditorViewWindowType.SaveAs)
            {
                Expression expression = this.ViewModel.CurrentEditExpression;
                // The begin date goes to the controller as a year-month-day string, the same
                // format CheckApply's helpers use.
                string dataTime = expression.applyBeginDate.ToString("yyyy-MM-dd");
                RuleVerify ruleVerify = this.controller.GetRuleVerify(expression.verifyId);
                IBusinessDataSetObject<Expression> workingExpList = this.controller.GetExpressionList(ruleVerify);

                // Range and company checks run first; only if both pass does the all-company date
                // check decide the result.
                if (!this.CheckApplySpecialRange(expression, workingExpList) || !this.CheckApplySpecialCompany(expression, workingExpList))
                {
                    result = false;
                }
                else
                {
                    // The controller's return value becomes the result. Its callback marks the
                    // expression valid and closes the window, but unlike CheckApplyAllCompany's
                    // callback it does not call SetId.
                    return this.controller.CheckExpApplyDateByAllCompany(workingExpList, dataTime, isClick =>
                        {
                            ViewModel.CurrentEditExpression.IsValidate = true;
                            IsClickOk = true;
                            ((RadWindow)this.Parent).DialogResult = true;
                            ((RadWindow)this.Parent).Close();
                        });
                }
            }

                return result;
        }

        /// <summary>
        /// Acts only for expType 4; every other type leaves ids untouched. The expression's
        /// auditGistObj must be non-null here because its bod is written.
        /// </summary>
        private void SetId()
        {
            if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 4)
            {
                int expState = this.ViewModel.CurrentEditExpression.bod.state;
                AuditGist gist = this.ViewModel.CurrentEditExpression.auditGistObj;

                // 获取文件式表达式中的检索条件id
                string gistId = this.ViewModel.CurrentEditExpression.gistId;

                // The gist takes the expression's state so both objects carry the same value.
                gist.bod.state = expState;

                // 如果表达式是作废状态,则替换检索条件中的联动ID
                if (expState == 4 || gistId == null || gistId.Trim().Equals(string.Empty))
                {
                    // A blank id such as "   " trims to empty and also gets a fresh id. That id is
                    // written to both the expression and the gist so the two stay linked.
                    gistId = GuidMaker.NewGuid();

                    // 1.6.0.0 新增属性 文件式表达式id
                    this.ViewModel.CurrentEditExpression.gistId = gistId;
                    gist.GistId = gistId;
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// Closes with DialogResult false; ids and text already written by the condition dialogs
        /// stay on the view model.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ((RadWindow)this.Parent).DialogResult = false;
            ((RadWindow)this.Parent).Close();
        }

        #endregion 确认

        #region 适用范围

        /// <summary>
        /// The special check boxes are enabled only in Manager and SaveAs modes. Whenever the radio
        /// is not checked, both boxes, the company list and the range text are reset, so no stale
        /// special settings are kept.
        /// </summary>
        private void RbApplaySpecial_Checked(object sender, RoutedEventArgs e)
        {
            if (this.windowType == ExpEditorView.ExpEditorViewWindowType.Manager || this.windowType == ExpEditorView.ExpEditorViewWindowType.SaveAs)
            {
                this.DisableSpecialRange(this.rbApplaySpecial.IsChecked == true);
            }

            if (this.rbApplaySpecial.IsChecked == false)
            {
                this.chkApplySpecialCompany.IsChecked = false;
                ViewModel.CurrentEditExpression.companyList.list.Clear();
                this.chkApplySpecialRange.IsChecked = false;
                this.txtSpecialRange.Text = string.Empty;
            }
        }

        private void DisableButtons()
        {
        }

        /// <summary>
        /// Checks run only when the special radio is checked, and all of them can fail in one call.
        /// For example, a ticked company box with no selection and a ticked range box with empty
        /// text shows two prompts and returns false.
        /// </summary>
        private bool ValidateSpecial()
        {
            bool result = true;
            if (this.rbApplaySpecial.IsChecked == true)
            {
                    if (true == this.chkApplySpecialCompany.IsChecked)
                    {
                        result = this.CheckSpecialCompany();
                    }
                    if (true == this.chkApplySpecialRange.IsChecked)
                    {
                        if (this.txtSpecialRange.Text == string.Empty)
                        {
                            Dialogs.Prompt("请设置适用特定范围。");
                            result = false;
                        }
                    }
                // Only an explicit false on both boxes counts as "nothing chosen"; a null
                // IsChecked does not trigger this prompt.
                if (this.chkApplySpecialCompany.IsChecked == false && this.chkApplySpecialRange.IsChecked == false)
                {
                    Dialogs.Prompt("至少设置一项适用特定情况。");
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the company list from the selector the same way BtnOk_Click does, so calling it
        /// twice gives the same list. An empty selection fails with a prompt.
        /// </summary>
        private bool CheckSpecialCompany()
        {
            ViewModel.CurrentEditExpression.companyList.list.Clear();
            foreach (Company company in selectCompanyMainView.SelectedCompanys.list)
                ViewModel.CurrentEditExpression.companyList.list.Add((Company)company.Clone());

            if (ViewModel.CurrentEditExpression.companyList.list.Count == 0)
            {
                Dialogs.Prompt("请设置适用特定单位。");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The isEnabled parameter matters only for an editable view model. txtSpecialRange is
        /// always disabled, so its text changes only through the range dialog callback or the radio
        /// reset.
        /// </summary>
        private void DisableSpecialRange(bool isEnabled)
        {
            this.txtSpecialRange.IsEnabled = false;

            if (this.ViewModel.IsViewReadOnly)
            {
                // In a read-only view model both check boxes are disabled, yet the selector and
                // range button stay enabled unless the expression applies to all companies.
                this.chkApplySpecialCompany.IsEnabled = false;
                this.chkApplySpecialRange.IsEnabled = false;
                this.selectCompanyMainView.IsEnabled = !ViewModel.CurrentEditExpression.isApplyAllComp;
                this.btnSelectRange.IsEnabled = !ViewModel.CurrentEditExpression.isApplyAllComp;
            }
            else
            {
                this.chkApplySpecialCompany.IsEnabled = isEnabled;
                // The selector and range button follow their check boxes rather than isEnabled, so
                // a box that is still ticked keeps its control enabled even after the box is
                // disabled.
                this.selectCompanyMainView.IsEnabled = this.chkApplySpecialCompany.IsChecked == true;
                this.chkApplySpecialRange.IsEnabled = isEnabled;
                this.btnSelectRange.IsEnabled = this.chkApplySpecialRange.IsChecked == true;
            }           
        }

        #endregion 适用范围

        #region 检索条件选择

        /// <summary>
        /// Chooses the picker by expType: 3 opens the scheme dialog, 5 the voucher query dialog, 6
        /// and 7 the manager view with their own handler pairs, and anything else the audit gist
        /// filter.
        /// </summary>
        private void BtnAuditGist_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 3)
            {
                this.ShowQueryConditionSetView();
            }
            else if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 5)
            {
                this.ShowQueryExpView();
            }
            else if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 6)
            {
                this.ShowMgrView("科目汇总查询条件", new KMHZCatalogHandler(), new KMHZQueryHandler());
            }
            else if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 7)
            {
                this.ShowMgrView("明细帐查询条件", new MXZCatalogHandler(), new MXZQueryHandler());
            }
            else
            {
                this.ShowAuditGist();
            }
        }

        /// <summary>
        /// On OK the chosen scheme id, its display name and the formula and content are all
        /// updated; cancelling changes nothing.
        /// </summary>
        private void ShowQueryConditionSetView()
        {
            QueryConditionSetView view = new QueryConditionSetView(this.windowType == ExpEditorView.ExpEditorViewWindowType.See);
            Dialogs.ShowModelDialog(view, "稽核查询条件", (s, ex) =>
                {
                    if (ex.DialogResult == true)
                    {
                        this.ViewModel.CurrentEditExpression.querySchemeId = view.SelectedSchemeCondition.querySchemeId;
                        this.txtConditonName.Text = this.controller.GetConditonName(this.ViewModel.CurrentEditExpression.querySchemeId);
                        this.setExpContentAndFormula(this.txtConditonName.Text);
                    }
                });

            // Preselects the current scheme in the dialog when the expression already has one.
            string curQueryCodeId = this.ViewModel.CurrentEditExpression.querySchemeId;
            if (!StringUtil.IsNullOrEmpty(curQueryCodeId))
            {
                view.PointoItem(curQueryCodeId);
            }
        }

        /// <summary>
        /// Both formula and expContent receive the same text; callers pass the displayed condition
        /// name or gist text.
        /// </summary>
        private void setExpContentAndFormula(string txtConditonName)
        {
            this.ViewModel.CurrentEditExpression.formula = txtConditonName;
            this.ViewModel.CurrentEditExpression.expContent = txtConditonName;
        }

        /// <summary>
        /// On OK, stores the chosen query id and its full name. On cancel, the stored id is looked
        /// up again through a new service proxy; if it no longer resolves, the name, formula and
        /// content are cleared so no dangling reference remains.
        /// </summary>
        private void ShowQueryExpView()
        {
            QueryExpView view = new QueryExpView(this.windowType == ExpEditorView.ExpEditorViewWindowType.See);
            Dialogs.ShowModelDialog(view, "凭证查询条件", (s, ex) =>
            {
                if (ex.DialogResult == true)
                {
                    this.ViewModel.CurrentEditExpression.queryExpId = view.SelectedQueryExp.queryExpId;
                    this.txtConditonName.Text = this.controller.GetQueryExpFullName(this.ViewModel.CurrentEditExpression.queryExpId);
                    this.setExpContentAndFormula(this.txtConditonName.Text);
                }
                else
                {
                    if (!StringUtil.IsNullOrEmpty(this.ViewModel.CurrentEditExpression.queryExpId))
                    {
                        IQueryExpService proxy = new QueryExpService();
                        QueryExp queryExp = proxy.GetQueryExpById(this.ViewModel.CurrentEditExpression.queryExpId);
                        if (queryExp == null)
                        {
                            this.txtConditonName.Text = string.Empty;
                            this.setExpContentAndFormula(this.txtConditonName.Text);
                        }
                    }
                }
            });

            // Preselects the current query in the dialog when queryExpId is set.
            string curQueryExp = this.ViewModel.CurrentEditExpression.queryExpId;
            if (!StringUtil.IsNullOrEmpty(curQueryExp))
            {
                view.PointoItem(curQueryExp);
            }
        }

        /// <summary>
        /// Passes the system context values, the current gist object and its id to the filter call.
        /// A null result leaves the expression unchanged.
        /// </summary>
        private void ShowAuditGist()
        {
            string gistId = this.ViewModel.CurrentEditExpression.gistId;
            AuditGist gist = FmisGistCaller.showFilter(new AuditGistParam
            {
                Host = SystemContextProxy.Instance.FmisSvrAddress,
                UnitCode = SystemContextProxy.Instance.UnitCode,
                UserCode = SystemContextProxy.Instance.CurrentUser.userId,
                CorpIdTop = SystemContextProxy.Instance.CompId,
                AuditGist = this.ViewModel.CurrentEditExpression.auditGistObj
            },
                gistId);

            if (gist != null)
            {
                // Setting auditGist here is what lets CheckConditionInput pass for the gist-based
                // types.
                this.ViewModel.CurrentEditExpression.auditGist = gist.FilterTxt;
                this.ViewModel.CurrentEditExpression.formula = gist.FilterTxt;
                this.ViewModel.CurrentEditExpression.expContent = gist.FilterTxt;
                this.ViewModel.CurrentEditExpression.auditGistObj = gist;

                // 检索条件编辑时沿用原有的gistID
                if (!StringUtil.IsNullOrEmpty(gistId))
                {
                    gist.GistId = gistId;
                }
            }
        }

        /// <summary>
        /// Same OK and cancel handling as ShowQueryExpView, but the handler pair decides which
        /// query family is listed, and no current item is preselected.
        /// </summary>
        private void ShowMgrView(string title, ICatalogHandler catalogHandler, IQueryHandler queryHandler)
        {
            QueryExpMgrView view = new QueryExpMgrView(catalogHandler, queryHandler, this.windowType == ExpEditorView.ExpEditorViewWindowType.See);
            Dialogs.ShowModelDialog(view, title, (sender, e) =>
            {
                if (e.DialogResult == true)
                {
                    this.ViewModel.CurrentEditExpression.queryExpId = view.SelectedQueryExp.queryExpId;
                    this.txtConditonName.Text = this.controller.GetQueryExpFullName(this.ViewModel.CurrentEditExpression.queryExpId);
                    this.setExpContentAndFormula(this.txtConditonName.Text);
                }
                else
                {
                    if (!StringUtil.IsNullOrEmpty(this.ViewModel.CurrentEditExpression.queryExpId))
                    {
                        IQueryExpService proxy = new QueryExpService();
                        QueryExp queryExp = proxy.GetQueryExpById(this.ViewModel.CurrentEditExpression.queryExpId);
                        if (queryExp == null)
                        {
                            this.txtConditonName.Text = string.Empty;
                            this.setExpContentAndFormula(this.txtConditonName.Text);
                        }
                    }
                }
            });
        }

        #endregion 检索条件选择

        #region 辅助方法

        /// <summary>
        /// Reads the main form's expression list or the edited verify's list, depending on the
        /// controller. It passes at once when the expression is not special or the list is empty;
        /// otherwise it collects comparison items and runs the range check, then the company check.
        /// </summary>
        private bool CheckApply()
        {
            Expression exp = this.ViewModel.CurrentEditExpression;
            IBusinessDataSetObject<Expression> workingExpList = null;
            if (this.controller.IsEditInMainForm())
            {
                workingExpList = this.ViewModel.ExpressionList;
            }
            else
            {
                workingExpList = this.ViewModel.CurrentEditRuleVerify.expressionList;
            }

            bool isEmptyList = workingExpList == null || !(workingExpList.list.Count > 0);

            if (!exp.isApplySpecial || isEmptyList)
            {
                return true;
            }

            int expState = exp.bod.state;
            IBusinessDataSetObject<Expression> expList = new BusinessDataSetObject<Expression>(workingExpList);
            foreach (Expression expItem in workingExpList.list)
            {
                // Because && binds tighter than ||, state 4 adds every item, state 8 adds every
                // item except the one with the current expId, and any other state adds none.
                if (expState == 4 || expState == 8 && !expItem.expId.Equals(exp.expId))
                {
                    expList.list.Add(expItem);
                }
            }
            return this.CheckApplySpecialRange(exp, expList) && this.CheckApplySpecialCompany(exp, expList);
        }

        /// <summary>
        /// Checks only when the expression uses a special range, passing the list, the begin date
        /// string and rangeId to the controller; otherwise it returns true.
        /// </summary>
        private bool CheckApplySpecialRange(Expression curExp, IBusinessDataSetObject<Expression> curExpList)
        {
            IBusinessDataSetObject<Company> currentCompanyList = this.ViewModel.CurrentEditExpression.companyList;
            if (curExp.isApplySpecialRange)
            {
                string dataTime = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                string rangeId = curExp.rangeId;
                return this.controller.CheckExpApplyRangeByRangeId(curExpList, dataTime, rangeId);
            }

            return true;
        }

        /// <summary>
        /// Checks only when the expression uses special companies, passing its own company list and
        /// begin date to the controller.
        /// </summary>
        private bool CheckApplySpecialCompany(Expression curExp, IBusinessDataSetObject<Expression> curExpList)
        {
            if (curExp.isApplySpecialCompany)
            {
                string dataTime = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                IBusinessDataSetObject<Company> companyList = curExp.companyList;
                return this.controller.CheckExpApplyDateByCompany(curExpList, dataTime, companyList);
            }

            return true;
        }

        /// <summary>
        /// Skips the item with the current expId. The first other item with the same begin date and
        /// the same all-company flag triggers a prompt and false; for example, two all-company
        /// expressions starting on the same day conflict.
        /// </summary>
        private bool CheckApplyAllComp(Expression curExp, IBusinessDataSetObject<Expression> curExpList)
        {
            foreach (Expression expItem in curExpList.list)
            {
                if (expItem.expId.Equals(curExp.expId))
                {
                    continue;
                }
                if (expItem.applyBeginDate == curExp.applyBeginDate && expItem.isApplyAllComp == curExp.isApplyAllComp)
                {
                    string dataTime = expItem.applyBeginDate.ToString("yyyy-MM-dd");
                    Dialogs.Prompt("该适用范围下已经存在启用时间大于等于[" + dataTime + "]的表达式" + expItem.expContent);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passes at once when the expression is not apply-all, the list is empty or its state is
        /// 1. State 8 uses the local CheckApplyAllComp. Any other state asks the controller, whose
        /// callback runs SetId, marks the expression valid and closes the window.
        /// </summary>
        private bool CheckApplyAllCompany()
        {
            Expression exp = this.ViewModel.CurrentEditExpression;
            IBusinessDataSetObject<Expression> workingExpList = null;
            if (this.controller.IsEditInMainForm())
            {
                workingExpList = this.ViewModel.ExpressionList;
            }
            else
            {
                workingExpList = this.ViewModel.CurrentEditRuleVerify.expressionList;
            }

            int curState = exp.bod.state;
            bool isEmptyList = workingExpList == null || !(workingExpList.list.Count > 0);

            if (!exp.isApplyAllComp || isEmptyList || curState == 1)
            {
                return true;
            }

            if (curState == 8)
            {
                return this.CheckApplyAllComp(exp, workingExpList);
            }

            string dataTimeStr = exp.applyBeginDate.ToString("yyyy-MM-dd");
            return this.controller.CheckExpApplyDateByAllCompany(workingExpList, dataTimeStr, isClick =>
            {
                this.SetId();
                ViewModel.CurrentEditExpression.IsValidate = true;
                ((RadWindow)this.Parent).DialogResult = true;
                ((RadWindow)this.Parent).Close();
            });
        }

        /// <summary>
        /// Enables the company selector only while its check box is ticked.
        /// </summary>
        private void ChkApplySpecialCompany_Checked(object sender, RoutedEventArgs e)
        {
            this.selectCompanyMainView.IsEnabled = this.chkApplySpecialCompany.IsChecked == true;
        }

        /// <summary>
        /// Enables the range button only while its check box is ticked.
        /// </summary>
        private void ChkApplySpecialRange_Checked(object sender, RoutedEventArgs e)
        {
            this.btnSelectRange.IsEnabled = this.chkApplySpecialRange.IsChecked == true;
        }

        /// <summary>
        /// An empty date text passes; only non-empty text that fails date validation is rejected.
        /// The verify check and then the condition check run only after the date is accepted.
        /// </summary>
        private bool CheckInput()
        {
            bool result = true;
            if (!string.IsNullOrEmpty(this.dateStart.DateTimeText) && !StringUtil.IsValidDate(this.dateStart.DateTimeText))
            {
                Dialogs.Prompt("请设置有效的启用时间");
                result = false;
            }
            else
            {
                Expression exp = this.ViewModel.CurrentEditExpression;

                if (!this.ValidateCurVerify(exp))
                {
                    result = false;
                }
                else if (!this.CheckConditionInput())
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Applies only outside the first data center. verifyName must be non-null, because Equals
        /// is called on it, and an empty name is rejected with a prompt.
        /// </summary>
        private bool ValidateCurVerify(Expression exp)
        {
            bool result = true;
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                if (exp.verifyName.Equals(string.Empty))
                {
                    Dialogs.Prompt("请选择复制到其他非上级下发的稽核方法下。");
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Query types need non-blank condition text after trimming; other types need auditGist to
        /// be non-null, so an empty gist string still passes.
        /// </summary>
        private bool CheckConditionInput()
        {
            if (this.ViewModel.CurrentTreeNodeRuleVerify.expType == 3 || this.ViewModel.CurrentTreeNodeRuleVerify.expType == 5 || this.ViewModel.CurrentTreeNodeRuleVerify.expType == 6 || this.ViewModel.CurrentTreeNodeRuleVerify.expType == 7)
            {
                if (this.txtConditonName.Text.Trim().Equals(string.Empty))
                {
                    Dialogs.Prompt("请选择稽核查询条件！");
                    return false;
                }
            }
            else
            {
                if (this.ViewModel.CurrentEditExpression.auditGist==null)
                {
                    Dialogs.Prompt("请选择检索条件！");
                    return false;
                }
            }

            return true;
        }

        #endregion 辅助方法

        /// <summary>
        /// The dialog lists verifies for the current expType. On OK the chosen name and id are
        /// written to the expression, and CheckRange later compares that id with the tree node's
        /// verifyId.
        /// </summary>
        private void BtnSelectVerify(object sender, RoutedEventArgs e)
        {
            SelectSingleAMRuleVerifyView verifyView = new SelectSingleAMRuleVerifyView();
            verifyView.ShowDialog(this.ViewModel.CurrentTreeNodeRuleVerify.expType,
                (obj, args) =>
                {
                    if (args.DialogResult == true)
                    {
                        this.ViewModel.CurrentEditExpression.verifyName = verifyView.SelectedRuleVerify.verifyName;
                        this.ViewModel.CurrentEditExpression.verifyId = verifyView.SelectedRuleVerify.verifyId;
                    }
                });
        } 
        public string Stringutil
        {
            get { return stringutil; }
            set { stringutil = value; }
        }

        /// <summary>
        /// Hides the warning the constructor shows when stored companies had no matching names.
        /// </summary>
        private void selectCompanyMainView_SelectionChanged(object sender, EventArgs e)
        {
            txtInfo.Visibility = Visibility.Collapsed;
        }
    }
}
