/*
 * Drives the edit form for one audit rule, its list of audit methods (RuleVerify rows in
 * gridRuleVerify) and the expressions of the selected method (gridExpression), using the view
 * model and sub-controllers taken from the RuleController passed in. When exactly one method is
 * selected, its expressions load into the lower grid. When exactly one expression is selected, its
 * reference items fill a drop-down list. After each selection or flag change, SetVerifyButtonState
 * and SetExpressionButtonState recompute which buttons are enabled from the stop and issue flags
 * of the selected rows and of the rule. Stop, start and issue actions change the model objects in
 * place, while add, modify, delete and reference editing go to the verify, expression or rule
 * controller. OK and Apply run the same validation chain before closing the window or calling
 * ApplyChange.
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
using System.Windows.Media;
using System.Windows.Media.Animation;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.Portal.Common.UnityModel.View;
using PrileVex.Portal.Services.AppServices;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.RIA.Base.BO.Generic;
namespace PrileVex.AM.Rule.View
{
    public partial class RuleEditView : UserControl, IRuleEditView, IViewBase
    {
        /// <summary>
        /// Source of the view model and of the VerifyController and ExpController sub-controllers
        /// that almost every handler delegates to; assigned once in the constructor.
        /// </summary>
        private IRuleController ruleController;
        /// <summary>
        /// 标记上次左键单击时间
        /// </summary>
        private DateTime lastLeftButtonUpTime;
        /// <summary>
        /// Backing value for WindowType; change it through the property, because the setter applies
        /// the matching layout.
        /// </summary>
        private RuleEditViewWindowType windowType;
        /// <summary>
        /// 窗口类型
        /// </summary>
        private PrileVex.AM.Common.Enum.RuleWindowTitleType mWinEditType;
        /// <summary>
        /// The setter also shows or hides the catalog button: hidden for SeeRule and visible for
        /// every other value. Setting this after WindowType See can therefore make the button
        /// visible again, so the order in which callers set the two properties matters.
        /// </summary>
        public PrileVex.AM.Common.Enum.RuleWindowTitleType WinEditType
        {
            get
            {
                return mWinEditType;
            }
            set
            {
                mWinEditType = value;
                if (mWinEditType == PrileVex.AM.Common.Enum.RuleWindowTitleType.SeeRule)
                {
                    this.btnChangeCatalog.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.btnChangeCatalog.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Order of setup: grid double-click hooks, the controller and its view model, the rule's
        /// unit code, the default Manager layout, the audit-gist view, change tracking and initial
        /// button state. DataContext is assigned last.
        /// </summary>
        public RuleEditView(RuleController theRuleController)
        {
            InitializeComponent();
            // Passing true registers for handled events too, so a cell double-click still reaches
            // these handlers even after the grid has marked the event handled.
            this.gridRuleVerify.AddHandler(GridViewCell.CellDoubleClickEvent, new EventHandler<RadRoutedEventArgs>(OnVerifyDoubleClick), true);
            this.gridExpression.AddHandler(GridViewCell.CellDoubleClickEvent, new EventHandler<RadRoutedEventArgs>(OnExpDoubleClick), true);
            ruleController = theRuleController;
            // The view shares the controller's view model instead of creating its own, so the
            // current rule, verify and expression selections seen here are the controller's.
            ViewModel = ruleController.ViewModel;

            // Stamps the rule being edited with the unit code from the application's system
            // context before anything binds to it.
            ViewModel.CurrentEditRule.xtdwId = AppServices.Instance.SystemContext.GetUnitCode();
            // Manager matches no case in the WindowType switch, so this only makes both issue
            // panels visible. The read-only layouts come from a later assignment of See or
            // SeeDown.
            WindowType = RuleEditViewWindowType.Manager;
            // With no audit-gist object attached, the gist view is loaded from the rule's gist id
            // and LOB id; otherwise it is loaded from the object already on the rule.
            if (ViewModel.CurrentEditRule.auditGistInfo == null)
            {
                this.auditGistView.InitAuditGistInfo(ViewModel.CurrentEditRule.gistId, ViewModel.CurrentEditRule.auditGistLobId);
            }
            else
            {
                this.auditGistView.InitAuditGistInfo(ViewModel.CurrentEditRule.auditGistInfo);
            }
            this.auditGistView.SetAuditGistMaxLength(195, 50);
            // Hooks the text boxes and the gist view so that any edit enables Apply.
            // SetControlState then sets the initial enabled state from the rule's stop and issued
            // flags.
            AttachEditControlEvent();
            SetControlState();
            this.DataContext = ViewModel;
        }

        #region IRuleEditView 成员
        public RuleEditViewWindowType WindowType
        {
            get
            {
                return this.windowType;
            }
            set
            {
                this.windowType = value;
                // Both issue panels are made visible first, so switching from See back to another
                // mode restores them; only the See case and a SeeDown at a non-first data center
                // collapse them again.
                this.gridDownVerify.Visibility = Visibility.Visible;
                this.gridDownExpression.Visibility = Visibility.Visible;
                // Only See and SeeDown change the layout here. See is fully read-only, while
                // SeeDown is read-only for the text fields and locks the buttons only at a
                // non-first data center.
                switch (windowType)
                {
                    case RuleEditViewWindowType.See:
                        this.txtRuleNO.IsReadOnly = true;
                        this.txtRuleName.IsReadOnly = true;
                        this.txtAuditAim.IsReadOnly = true;
                        this.auditGistView.IsReadOnly = true;
                        this.btnViewVerify.Visibility = Visibility.Visible;
                        this.btnAddVerify.Visibility = Visibility.Collapsed;
                        this.btnModifyVerify.Visibility = Visibility.Collapsed;
                        this.btnDeleteVerify.Visibility = Visibility.Collapsed;
                        this.btnStopVerify.Visibility = Visibility.Collapsed;
                        this.btnStartVerify.Visibility = Visibility.Collapsed;
                        this.btnDownVerify.IsEnabled = false;
                        this.btnViewExpression.Visibility = Visibility.Visible;
                        this.btnAddExpression.Visibility = Visibility.Collapsed;
                        this.btnModifyExpression.Visibility = Visibility.Collapsed;
                        this.btnDeleteExpression.Visibility = Visibility.Collapsed;
                        this.btnReference.Visibility = Visibility.Collapsed;
                        this.btnStopExpression.Visibility = Visibility.Collapsed;
                        this.btnStartExpression.Visibility = Visibility.Collapsed;
                        this.btnDownExpression.IsEnabled = false;
                        this.btnAddExpression.Visibility = Visibility.Collapsed;
                        // In this layout OK and Apply are hidden and Cancel reads as close, so the
                        // window can only be left through BtnCancel_Click, which reverts the
                        // system context.
                        this.btnCancel.Content = "关闭";
                        this.btnOK.Visibility = Visibility.Collapsed;
                        this.btnApply.Visibility = Visibility.Collapsed;
                        this.gridDownVerify.Visibility = Visibility.Collapsed;
                        this.gridDownExpression.Visibility = Visibility.Collapsed;
                        this.btnChangeCatalog.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case RuleEditViewWindowType.SeeDown:
                        SetSeeDownState();
                        break;
                }
            }
        }

        /// <summary>
        /// Set to true by BtnOK_Click only after every validation passes, and to false by
        /// BtnCancel_Click.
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
        #endregion

        #region IViewBase 成员

        void IViewBase.Refresh()
        {
        }

        void IViewBase.SizeChange()
        {
        }

        #endregion 

        #region 稽核方法与表达式按钮事件

        /// <summary>
        /// Chooses the action by the modify button's visibility: the See layouts collapse it, so a
        /// double-click opens the method read-only; otherwise it behaves as the modify/view button.
        /// </summary>
        void OnVerifyDoubleClick(object sender, RadRoutedEventArgs args)
        {
            if (this.btnModifyVerify.Visibility != Visibility.Visible)
            {
                this.BtnViewVerify_Click(null, null);
            }
            else
            {
                this.BtnModifyVerify_Click(null, null);
            }
        }

        /// <summary>
        /// Same choice as for methods: view when the expression modify button is collapsed,
        /// otherwise the modify/view action.
        /// </summary>
        void OnExpDoubleClick(object sender, RadRoutedEventArgs args)
        {
            if (this.btnModifyExpression.Visibility != Visibility.Visible)
            {
                this.BtnViewExpression_Click(null, null);
            }
            else
            {
                this.BtnModifyExpression_Click(null, null);
            }
        }

        #region 维护稽核方法

        /// <summary>
        /// Opens the selected method in See mode. The grid's SelectedItem is passed as is, so when
        /// no row is selected the controller receives null.
        /// </summary>
        private void BtnViewVerify_Click(object sender, RoutedEventArgs e)
        {
            RuleVerify ruleVerify = (gridRuleVerify.SelectedItem as RuleVerify);
            ruleController.VerifyController.ModifyRuleVerify(ruleVerify, RuleVerifyView.RuleVerifyViewWindowType.See);
        }

        /// <summary>
        /// Hands the current rule to the verify controller; the callback runs after the controller
        /// finishes and refreshes the grid so the new method appears.
        /// </summary>
        private void BtnAddVerify_Click(object sender, RoutedEventArgs e)
        {
            //新增
            ruleController.VerifyController.AddRuleVerify(ViewModel.CurrentEditRule, delegate(Object o)
            {
                // The rebind and the reselection are queued as separate dispatcher items. The
                // nested BeginInvoke puts the selection behind the rebind, so it is applied to the
                // rebuilt rows rather than to the old ones.
                this.Dispatcher.BeginInvoke(delegate()
                {
                    this.gridRuleVerify.Rebind();
                    this.Dispatcher.BeginInvoke(delegate()
                    {
                        // Selects the view model's CurrentEditRuleVerify once the rebind has been
                        // processed.
                        this.gridRuleVerify.SetIsSelected(ViewModel.CurrentEditRuleVerify,true);
                    });
                });
            });
        }

        private void BtnModifyVerify_Click(object sender, RoutedEventArgs e)
        {
            // The selected row is captured before the dialog opens; its verifyId is what the
            // callback uses to find the entry to replace.
            RuleVerify ruleVerify = (gridRuleVerify.SelectedItem as RuleVerify);
            
            ruleController.VerifyController.ModifyRuleVerify(ruleVerify, delegate(Object o)
            {
                // The callback works on a clone of the edited verify and puts it into the rule's
                // list in place of the original object, so the row in the grid becomes a new
                // instance.
                RuleVerify verifyModified = ViewModel.CurrentEditRuleVerify.Clone() as RuleVerify;
                // Linear search by verifyId that replaces only the first match. If no entry
                // matches, the list is left unchanged but the clone is still selected below.
                for (int i = 0; i < ViewModel.CurrentEditRule.ruleVerifyList.list.Count; i++)
                {
                    if( ruleVerify.verifyId.Equals(ViewModel.CurrentEditRule.ruleVerifyList.list[i].verifyId))
                    {
                        ViewModel.CurrentEditRule.ruleVerifyList.list[i] = verifyModified;
                        break;
                    }
                }
                this.Dispatcher.BeginInvoke(delegate()
                {
                    this.gridRuleVerify.Rebind();
                    this.Dispatcher.BeginInvoke(delegate()
                    {
                        // Selects the clone rather than the captured ruleVerify, because after the
                        // replacement the grid holds the clone.
                        this.gridRuleVerify.SetIsSelected(verifyModified,true);
                    });
                });
            });
        }

        private void BtnDeleteVerify_Click(object sender, RoutedEventArgs e)
        {
            RuleVerify ruleVerify = (gridRuleVerify.SelectedItem as RuleVerify);
            // Deletion of the selected method is left entirely to the verify controller.
            ruleController.VerifyController.DeleteRuleVerify(ruleVerify);
        }

        private void BtnStopVerify_Click(object sender, RoutedEventArgs e)
        {
            // Collects every selected method for the stop dialog. Because the check aborts on the
            // first issued or pending-issue method at a non-first data center, either all selected
            // methods go to the dialog or none do.
            BusinessDataSetObject<RuleVerify> ruleVerifyList = new BusinessDataSetObject<RuleVerify>();
            for (int index = 0; index < gridRuleVerify.SelectedItems.Count; index++)
            {
                RuleVerify ruleVerify = gridRuleVerify.SelectedItems[index] as RuleVerify;
                // A method counts as coming from a higher level when it is already issued or
                // marked for issue. Such methods may be stopped only at the first data center.
                if (ruleVerify.isAlreadyDown || ruleVerify.isNeedDown)//已经下发的和转下发的
                {
                    if (!PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter)
                    {
                        Dialogs.Prompt(string.Format("上级下发的稽核方法'{0}'不可停用。", ruleVerify.verifyName));
                        return;
                    }
                }
                ruleVerifyList.list.Add(gridRuleVerify.SelectedItems[index] as RuleVerify);
            }

            ShowRuleVerifyStopDate(ruleVerifyList);
        }

        /// <summary>
        /// Builds the confirmation text and opens the stop-date dialog. The stop flags change only
        /// if the user confirms.
        /// </summary>
        private void ShowRuleVerifyStopDate(BusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            SelectStopDateView stopDateView = new SelectStopDateView();
            StringBuilder message=new StringBuilder();
            string simpleMessage = "确定要对以下稽核方法进行停用？";
            string momey ="稽核方法名称：";
            // Fewer than five names are listed in full; five or more show the first three plus a
            // total. For example, six methods A through F give "A,\nB,\nC,等6个稽核方法,\n", and exactly
            // four methods list all four names.
            if (ruleVerifyList.list.Count < 5)
            {
                foreach (RuleVerify verify in ruleVerifyList.list)
                {
                    message.AppendFormat("{0},\n", verify.verifyName);
                }
            }
            else
            {
                message.AppendFormat("{0},\n", ruleVerifyList.list[0].verifyName);
                message.AppendFormat("{0},\n", ruleVerifyList.list[1].verifyName);
                message.AppendFormat("{0},", ruleVerifyList.list[2].verifyName);
                message.AppendFormat("等{0}个稽核方法,\n", ruleVerifyList.list.Count);
            }
            // Drops the last two characters, the trailing ",\n" that every branch ends with. For
            // example, "A,\nB,\nC,\n" becomes "A,\nB,\nC". The list must not be empty, because the
            // else branch indexes three items and this call needs at least two characters.
            message.Remove(message.Length - 2, 2);
            stopDateView.SetHintInfo(simpleMessage, momey, message.ToString());
            // The callback runs when the modal dialog closes; IsClickOk on the stop-date view
            // tells confirm from cancel.
            Dialogs.ShowModelDialog(stopDateView, "停用", delegate(object o, WindowClosedEventArgs e)
            {
                if (stopDateView.IsClickOk)
                {
                    foreach (RuleVerify ruleVerify in ruleVerifyList.list)
                    {
                        // Methods that are already stopped keep their earlier stop date; only
                        // running methods take the newly chosen date and the stop flag.
                        if (!ruleVerify.isStop)
                        {
                            ruleVerify.stopDate = stopDateView.SelectedStopDate;
                            ruleVerify.isStop = true;
                        }
                    }

                    // Recomputes the method buttons, because stop, start and delete depend on the
                    // isStop flags just changed.
                    SetVerifyButtonState();
                }
            });
        }

        private void BtnStartVerify_Click(object sender, RoutedEventArgs e)
        {
            // The first pass only validates, and aborts at the first issued or pending-issue
            // method at a non-first data center, so no method is restarted when any of them is
            // blocked.
            for (int index = 0; index < gridRuleVerify.SelectedItems.Count; index++)
            {
                RuleVerify ruleVerify = gridRuleVerify.SelectedItems[index] as RuleVerify;
                if (ruleVerify.isAlreadyDown || ruleVerify.isNeedDown)//已经下发的和转下发的
                {
                    if (!PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter)
                    {
                        Dialogs.Prompt(string.Format("上级下发的稽核方法'{0}'不可启用。", ruleVerify.verifyName));
                        return;
                    }
                }
            }
            // The second pass runs only after every selected method has passed, and clears isStop
            // on all of them. Their stop dates are left as they were.
            for (int index = 0; index < gridRuleVerify.SelectedItems.Count; index++)
            {
                (gridRuleVerify.SelectedItems[index] as RuleVerify).isStop = false;
            }
            SetVerifyButtonState();
        }

        /// <summary>
        /// Marks every selected method, and the rule itself, as needing issue. Nothing is sent
        /// here; the flags are persisted with the rest of the rule.
        /// </summary>
        private void BtnDownVerify_Click(object sender, RoutedEventArgs e)
        {
            foreach (RuleVerify ruleVerify in gridRuleVerify.SelectedItems)
            {
                ruleVerify.isNeedDown = true;
            }
            ViewModel.CurrentEditRule.isNeedDown = true;
        }

        #endregion
        #region 维护表达式

        private void BtnViewExpression_Click(object sender, RoutedEventArgs e)
        {
            // Opens in See mode the expression that GridExpression_SelectionChanged stored in the
            // view model, under the current method.
            ruleController.ExpController.ModifyExpression(ViewModel.CurrentEditRuleVerify, ViewModel.CurrentEditExpression, ExpEditorView.ExpEditorViewWindowType.See);
        }
        private void BtnAddExpression_Click(object sender, RoutedEventArgs e)
        {
            // CurrentEditRuleVerify is set from the grid selection before the checks run, so it
            // changes even when the add is refused.
            RuleVerify ruleVerify=this.gridRuleVerify.SelectedItem as RuleVerify;
            ViewModel.CurrentEditRuleVerify = ruleVerify;
            // At a non-first data center, no expression may be added under a method that is issued
            // or pending issue.
            if (!PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter)
            {
                if (ruleVerify.isNeedDown || ruleVerify.isAlreadyDown)
                {
                    Dialogs.Prompt("上级下发的稽核方法下不可新增表达式。");
                    return;
                }
            }
            // An expType of 0 means the method has no result type yet (as the prompt says), and in
            // that case the expression editor is not opened.
            if (ViewModel.CurrentEditRuleVerify.expType != 0)
            {
                ruleController.ExpController.AddExpression(ViewModel.CurrentEditRuleVerify);
            }
            else
            {
                Dialogs.Prompt("表达式所属稽核方法未设置结果类型，请设置结果类型后再新增表达式。");
            }
        }
        private void BtnModifyExpression_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the view action, this checks for a selection first and prompts instead of
            // opening the editor with nothing selected.
            if (gridExpression.SelectedItem == null)
            {
                Dialogs.Prompt("请选择表达式。");
            }
            else
            {
                Expression exp = (gridExpression.SelectedItem as Expression);
                ViewModel.CurrentEditExpression = exp;
                // Opens the editor for the selected expression; the callback rebinds the
                // expression grid so the edited values show.
                ruleController.ExpController.ModifyExpression(ViewModel.CurrentEditRuleVerify, ViewModel.CurrentEditExpression, (Object o) =>
                 {
                     this.gridExpression.Rebind();
                 });
            }
        }
        private void BtnDeleteExpression_Click(object sender, RoutedEventArgs e)
        {
            Expression exp = (gridExpression.SelectedItem as Expression);
            // CurrentEditRuleVerify is refreshed from the method grid, because the deletion guard
            // below checks that method's id.
            ViewModel.CurrentEditRuleVerify = gridRuleVerify.SelectedItem as RuleVerify;
            
            if (exp != null)
            {
                // Expressions can be deleted only if the controller reports that their method can
                // be deleted; the prompt says the method is referenced by a project.
                if (ruleController.CanDeleteRuleVerify(ViewModel.CurrentEditRuleVerify.verifyId))
                {
                    // Each pass takes the first selected item, so the loop ends only as
                    // ExpController.DeleteExpression removes each expression from the grid's
                    // selection.
                    while (gridExpression.SelectedItems.Count > 0)
                    {
                        Expression expression = gridExpression.SelectedItems[0] as Expression;
                        ruleController.ExpController.DeleteExpression(expression);
                        // Deleted expressions are kept in the method's deleteExpList, so the
                        // deletions can be carried along with the rest of the method's changes.
                        ViewModel.CurrentEditRuleVerify.deleteExpList.list.Add(expression);
                    }
                }
                else
                {
                    Dialogs.Prompt("所属稽核方法被项目引用，不可删除。");
                }
            }
            else
            {
                Dialogs.Prompt("请选择需删除的表达式。");
            }
        }
        private void BtnStopExpression_Click(object sender, RoutedEventArgs e)
        {
            // Builds the candidate list with the same all-or-nothing rule as for methods: an
            // issued or pending-issue expression at a non-first data center aborts before the
            // dialog opens.
            BusinessDataSetObject<Expression> expressionList = new BusinessDataSetObject<Expression>();
            for (int index = 0; index < gridExpression.SelectedItems.Count; index++)
            {
                Expression expression = gridExpression.SelectedItems[index] as Expression;
                if (expression.isAlreadyDown || expression.isNeedDown)//已经下发的和转下发的
                {
                    if (!PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter)
                    {
                        // The refusal prompt names the expression by formula, while the
                        // confirmation text in ShowExpressionStopDate uses expContent.
                        Dialogs.Prompt(string.Format("上级下发的表达式'{0}'不可停用。", expression.formula));
                        return;
                    }
                }
                expressionList.list.Add(gridExpression.SelectedItems[index] as Expression);
            }
            ShowExpressionStopDate(expressionList);
        }

        /// <summary>
        /// Same message layout and trailing-separator trimming as ShowRuleVerifyStopDate, with
        /// expContent as the label and a total of expressions for five or more.
        /// </summary>
        private void ShowExpressionStopDate(BusinessDataSetObject<Expression> expressionList)
        {
            SelectStopDateView stopDateView = new SelectStopDateView();
            StringBuilder message = new StringBuilder();
            string simpleMessage = "确定要对以下表达式进行停用？";
            string momey = "表达式名称：";
            if (expressionList.list.Count < 5)
            {
                foreach (Expression expression in expressionList.list)
                {
                    message.AppendFormat("{0},\n", expression.expContent);
                }
            }
            else
            {
                message.AppendFormat("{0},\n", expressionList.list[0].expContent);
                message.AppendFormat("{0},\n", expressionList.list[1].expContent);
                message.AppendFormat("{0},", expressionList.list[2].expContent);
                message.AppendFormat("等{0}个表达式,\n", expressionList.list.Count);
            }
            message.Remove(message.Length - 2, 2);
            stopDateView.SetHintInfo(simpleMessage, momey, message.ToString());
            Dialogs.ShowModelDialog(stopDateView, "停用", delegate(object o, WindowClosedEventArgs e)
            {
                if (stopDateView.IsClickOk)
                {
                    // Unlike the method version, every listed expression receives the new stop
                    // date, including ones that were already stopped.
                    foreach (Expression expression in expressionList.list)
                    {
                        expression.stopDate = stopDateView.SelectedStopDate;
                        expression.isStop = true;
                    }
                    SetExpressionButtonState();
                }
            });
        }
        private void BtnStartExpression_Click(object sender, RoutedEventArgs e)
        {
            // Validates all selected expressions before changing any; a single blocked expression
            // leaves every isStop flag untouched.
            for (int index = 0; index < gridExpression.SelectedItems.Count; index++)
            {
                Expression expression = gridExpression.SelectedItems[index] as Expression;
                if (expression.isAlreadyDown || expression.isNeedDown)//已经下发的和转下发的
                {
                    if (!PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter)
                    {
                        Dialogs.Prompt(string.Format("上级下发的表达式'{0}'不可启用。", expression.formula));
                        return;
                    }
                }
            }
            // Clears isStop on every selected expression, then recomputes the expression buttons.
            for (int index = 0; index < gridExpression.SelectedItems.Count; index++)
            {
                Expression expression = gridExpression.SelectedItems[index] as Expression;
                expression.isStop = false;
            }
            SetExpressionButtonState();
        }
        private void BtnDownExpression_Click(object sender, RoutedEventArgs e)
        {
            // An empty selection is refused before CanExpDown, which would otherwise pass
            // trivially, because its loop starts with canDown true.
            if (gridExpression.SelectedItems.Count == 0)
            {
                Dialogs.Prompt("请选择需要下发的表达式。");
                return;
            }
            // A successful check marks the expressions, their method and the rule as needing
            // issue, and enables Apply so the change can be saved without closing.
            if (CanExpDown())
            {
                ViewModel.CurrentEditRuleVerify.isNeedDown = true;
                ViewModel.CurrentEditRule.isNeedDown = true;
                foreach (Expression expression in gridExpression.SelectedItems)
                {
                    expression.isNeedDown = true;
                }
                this.btnApply.IsEnabled = true;
            }
        }

        /// <summary>
        /// Checks the selected expressions in order and stops at the first failure with a prompt.
        /// An expression fails when it is not validated, or when CheckReferenceOfExpItem returns
        /// true for its expression items.
        /// </summary>
        private bool CanExpDown()
        {
            bool canDown = true;
            //验证表达式及表达式引用是否通过
            foreach (Expression exp in gridExpression.SelectedItems)
            {
                if (!exp.IsValidate)
                {
                    canDown = false;
                    Dialogs.Prompt(string.Format("表达式'{0:s}'未验证,不可下发。",exp.formula));
                    break;
                }
                else if (this.ruleController.ExpController.CheckReferenceOfExpItem(exp))
                {
                    canDown = false;
                    Dialogs.Prompt(string.Format("表达式'{0:s}'的表达式项引用了未验证的参照项,不可下发。", exp.formula));
                    break;
                }
            }
            return canDown;
        }
        #endregion
        #endregion

        #region 操作按钮事件

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Copies the gist view's current contents onto the rule. An empty gist text resets
            // auditGistLobId to 0.
            ViewModel.CurrentEditRule.auditGistInfo = this.auditGistView.AuditGist;
            if (string.IsNullOrEmpty(ViewModel.CurrentEditRule.auditGistInfo.auditGist))
            {
                ViewModel.CurrentEditRule.auditGistLobId = 0;
            }
            // Validation order is rule number, name, audit point, then the server-side duplicate
            // check. The first failure focuses its field, prompts and keeps the window open.
            if (!ValidateRuleNO())
            {
                return;
            }
            if (!ValidateRuleName())
            {
                return;
            }
            if (!ValidateAuditAim())
            {
                return;
            }
            if (!ValidateRuleNoAndName())
            {
                return;
            }
            
            // The view must be hosted directly in a RadWindow, because closing is done through the
            // Parent cast to RadWindow.
            IsClickOk = true;
            (this.Parent as RadWindow).Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Restores the system context before closing, so changes made through it while the
            // form was open are undone even though the model objects were edited in place.
            PrileVex.AM.Common.Context.SystemContextProxy.Instance.RevertContext();
            IsClickOk = false;
            (this.Parent as RadWindow).Close();
        }

        /// <summary>
        /// Runs the same gist handling and validation chain as OK, but saves through ApplyChange
        /// and leaves the window open.
        /// </summary>
        private void BtnApply_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.CurrentEditRule.auditGistInfo = this.auditGistView.AuditGist;
            if (string.IsNullOrEmpty(ViewModel.CurrentEditRule.auditGistInfo.auditGist))
            {
                ViewModel.CurrentEditRule.auditGistLobId = 0;
            }
            if (!ValidateRuleNO())
            {
                return;
            }
            if (!ValidateRuleName())
            {
                return;
            }
            if (!ValidateAuditAim())
            {
                return;
            }
            if (!ValidateRuleNoAndName())
            {
                return;
            }
            ruleController.ApplyChange();
        }

        #endregion

        #region  维护稽核方法

        private void GridRuleVerify_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Only a single selection drives the expression grid; zero or several selected methods
            // clear it below.
            if (gridRuleVerify.SelectedItems.Count == 1)
            {
                RuleVerify ruleVerify = (gridRuleVerify.SelectedItems[0] as RuleVerify);
                if (ruleVerify != null)
                {
                    ViewModel.CurrentEditRuleVerify = ruleVerify;
                    ViewModel.CurrentTreeNodeRuleVerify = ruleVerify;
                    //表达式列表为空时需重新获取表达式列表
                    //如果不为空，则表示已经获取过或者新增时new的对象，这时只要从rule里直接取
                    if (ruleVerify.expressionList == null 
                        || ruleVerify.expressionList.list == null 
                        || ruleVerify.expressionList.list.Count <= 0)
                    {
                        // The list is fetched again whenever it is null or empty, so a method that
                        // really has no expressions is queried on every selection.
                        ruleVerify.expressionList = ruleController.ExpController.GetExpressionList(ruleVerify);
                    }

                    // The view model's ExpressionList and the grid's DataContext both point at
                    // this method's list, so edits through either are seen by the other.
                    ViewModel.ExpressionList = ruleVerify.expressionList;
                    this.gridExpression.DataContext = ruleVerify;
                    SetExpressionButtonState();
                }
            }
            else
            {
                // With no single method selected, the expression grid loses its DataContext, but
                // the expression buttons are not recomputed here.
                this.gridExpression.DataContext = null;
            }
            // Method buttons are recomputed for every selection change, including an empty
            // selection.
            SetVerifyButtonState();
        }

        #endregion 

        #region  维护表达式
        private void GridExpression_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // The reference list and button are reset on every change, so a multi-selection or an
            // expression without references leaves both empty.
            this.listBoxReference.Items.Clear();
            btnReference.IsEnabled = false;
            if (gridExpression.SelectedItems.Count == 1)
            {
                Expression exp = (gridExpression.SelectedItem as Expression);
                ViewModel.CurrentEditExpression = exp;
                if (exp.expressionItemList != null && exp.expressionItemList.list.Count > 0)
                {
                    List<PrileVex.AM.Models.Rule.Reference> referenceList = new List<PrileVex.AM.Models.Rule.Reference>();
                    foreach (ExpressionItem item in exp.expressionItemList.list)
                    {
                        // Only items whose fetchType is 3 get an entry. Each entry keeps its
                        // Reference in Tag so the click handler can recover the model object.
                        if (item.fetchType == 3)
                        {
                            ListBoxItem lbi = new ListBoxItem();
                            lbi.Content = item.reference.referenceName;
                            lbi.Tag = item.reference;
                            lbi.MouseLeftButtonUp += new MouseButtonEventHandler(ListBoxItem_MouseLeftButtonUp);
                            this.listBoxReference.Items.Add(lbi);
                        }
                    }
                }
            }
            // Runs after the list is filled, because btnReference is enabled only when
            // listBoxReference already has items.
            SetExpressionButtonState();
        }

        private void ListBoxItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Closes the drop-down button first, so the reference editor does not open on top of
            // it.
            if (btnReference.IsOpen)
            {
                btnReference.IsOpen = false;
            }
            // The list items are ListBoxItem objects themselves, so the container found for the
            // selected item is that same entry and its Tag holds the Reference.
            ListBoxItem lbi = (ListBoxItem)listBoxReference.ItemContainerGenerator.ContainerFromItem(listBoxReference.SelectedItem);
            PrileVex.AM.Models.Rule.Reference reference = (lbi.Tag as PrileVex.AM.Models.Rule.Reference);
            // Reloads the reference's value list from the controller before handing the reference
            // to ModifyReference for editing.
            reference.referenceValueList = (BusinessDataSetObject<ReferenceValue>)ruleController.GetReferenceValueList(reference);
            ruleController.ModifyReference(reference);
        }

        #endregion 

        #region DataGrid鼠标左键单击

        private void GridRuleVerify_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void GridExpression_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region 检查修改是否完成
        /// <summary>
        /// 多选框点击事件
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnApply.IsEnabled = true;
        }
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.btnApply.IsEnabled = true;
        }
        /// <summary>
        /// TextBox文本变化事件
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.btnApply.IsEnabled = true;
        }
        #endregion 

        #region 设置控件的状态

        /// <summary>
        /// Sets the initial button state before any row is selected. Text fields lock when the rule
        /// is stopped or already issued, OK is disabled for a stopped rule, and adding a method is
        /// allowed only on a running rule.
        /// </summary>
        private void SetControlState()
        {
            bool right = true;
            PrileVex.AM.Models.Rule.Rule rule = ViewModel.CurrentEditRule;

            //规则信息
            this.txtRuleNO.IsReadOnly = rule.isStop || rule.isAlreadyDown;
            // right is always true, so each of these expressions reduces to rule.isStop ||
            // rule.isAlreadyDown, the same test as for the rule number.
            this.txtRuleName.IsReadOnly = !(!rule.isStop && !rule.isAlreadyDown) || !right;
            this.auditGistView.IsReadOnly = !(!rule.isStop && !rule.isAlreadyDown) || !right;
            this.txtAuditAim.IsReadOnly = !(!rule.isStop && !rule.isAlreadyDown) || !right;
            this.btnOK.IsEnabled = !rule.isStop;

            //稽核方法
            this.btnViewVerify.IsEnabled = false;
            this.btnAddVerify.IsEnabled = !rule.isStop;
            // Modify stays enabled with nothing selected; ChangeModityBtnForVerify later relabels
            // it and enables it again.
            this.btnModifyVerify.IsEnabled = true;
            this.btnDeleteVerify.IsEnabled = false;
            this.btnStopVerify.IsEnabled = false;
            this.btnStartVerify.IsEnabled = false;
            this.btnDownVerify.IsEnabled = false;
            //表达式
            this.btnViewExpression.IsEnabled = false;
            this.btnAddExpression.IsEnabled = false;
            this.btnModifyExpression.IsEnabled = false;
            this.btnDeleteExpression.IsEnabled = false;
            this.btnStopExpression.IsEnabled = false;
            this.btnStartExpression.IsEnabled = false;
            this.btnDownExpression.IsEnabled = false;
            this.btnReference.IsEnabled = false;
        }

        /// <summary>
        /// 设置稽核方法的按钮状态
        /// </summary>
        private void SetVerifyButtonState()
        {
            // Derives the method buttons from the selected rows and the rule. With nothing
            // selected, all flags stay true, so stop, start, issue and delete are disabled.
            PrileVex.AM.Models.Rule.Rule rule = ViewModel.CurrentEditRule;
            this.btnViewVerify.IsEnabled = (gridRuleVerify.SelectedItems.Count == 1);
            bool isAllStop = true;
            bool isAllOpen = true;
            bool isAllNotModify= true;
            bool isAllCanDown = true;
            bool arther = true;
            bool canDon = true;
            // Folds each row's flags into all-stopped, all-running, none-issued and
            // all-already-issued. For example, one stopped row plus one running row makes both
            // isAllStop and isAllOpen false, so stop and start are both enabled.
            for (int i = 0; i < gridRuleVerify.SelectedItems.Count; i++)
            {
                arther = (gridRuleVerify.SelectedItems[i] as RuleVerify).isStop;
                bool a = (gridRuleVerify.SelectedItems[i] as RuleVerify).isAlreadyDown || (gridRuleVerify.SelectedItems[i] as RuleVerify).isNeedDown;
                canDon = (gridRuleVerify.SelectedItems[i] as RuleVerify).isAlreadyDown;
                isAllStop = !arther ? false : isAllStop;
                isAllOpen = arther ? false : isAllOpen;
                isAllNotModify = a ? false : isAllNotModify;
                isAllCanDown = !canDon ? false : isAllCanDown;
            }
            this.btnStopVerify.IsEnabled = !isAllStop && !rule.isStop;
            this.btnStartVerify.IsEnabled = !isAllOpen && !rule.isStop;
            // Issue is enabled when at least one selected method is not yet issued and the rule is
            // running; a row only marked isNeedDown still counts as not issued.
            this.btnDownVerify.IsEnabled = !isAllCanDown && !rule.isStop;

            // Delete requires a non-empty selection of running methods that are neither issued nor
            // pending issue, on a running rule.
            this.btnDeleteVerify.IsEnabled = isAllOpen && isAllNotModify != false && !rule.isStop && gridRuleVerify.SelectedItems.Count != 0; //没有停用的稽核方法才可以删除

            bool canDelete = false;
            if (gridRuleVerify.SelectedItems.Count == 1)
            {
                canDelete = ruleController.CanDeleteRuleVerify((gridRuleVerify.SelectedItems[0] as RuleVerify).verifyId);
            }
            this.btnModifyVerify.IsEnabled = true;
            
            // The count check comes first, so SelectedItems[0] is read only when exactly one row
            // is selected.
            this.btnAddExpression.IsEnabled = !rule.isStop && gridRuleVerify.SelectedItems.Count == 1 && !(gridRuleVerify.SelectedItems[0] as RuleVerify).isStop;

            
            // isAllNotModify goes in as the issue flag, so any issued or pending-issue row, or an
            // all-stopped selection, turns modify into view.
            ChangeModityBtnForVerify(isAllStop, isAllNotModify);
        }

        /// <summary>
        /// 设置表达式的按钮状态
        /// </summary>
        private void SetExpressionButtonState()
        {
            // Same derivation as for methods, applied to the selected expressions; an empty
            // selection again disables stop, start, issue and delete.
            PrileVex.AM.Models.Rule.Rule rule = ViewModel.CurrentEditRule;
            this.btnViewExpression.IsEnabled = (gridExpression.SelectedItems.Count == 1);
            bool isAllStop = true;
            bool isAllOpen = true;
            bool isAllNotDown = true;
            bool isAllCanDown = true;
            bool canDon = true;
            for (int i = 0; i < gridExpression.SelectedItems.Count; i++)
            {
                bool a = (gridExpression.SelectedItems[i] as Expression).isStop;
                bool b = (gridExpression.SelectedItems[i] as Expression).isAlreadyDown || (gridExpression.SelectedItems[i] as Expression).isNeedDown;
                canDon = (gridExpression.SelectedItems[i] as Expression).isAlreadyDown;
                isAllStop = !a ? false : isAllStop;
                isAllOpen = a ? false : isAllOpen;
                isAllNotDown = b ? false : isAllNotDown;
                isAllCanDown = !canDon ? false : isAllCanDown;
            }
            this.btnStopExpression.IsEnabled = !isAllStop && !rule.isStop;
            this.btnStartExpression.IsEnabled = !isAllOpen && !rule.isStop;
            this.btnDownExpression.IsEnabled = !isAllCanDown && !rule.isStop;
            this.btnDeleteExpression.IsEnabled = isAllOpen && isAllNotDown != false && !rule.isStop && gridExpression.SelectedItems.Count != 0; //没有停用的表达式才可以删除

            // Modify needs exactly one running expression on a running rule, but
            // ChangeModityBtnForExp may still enable it as view.
            this.btnModifyExpression.IsEnabled = (gridExpression.SelectedItems.Count == 1 && isAllOpen != false && !rule.isStop);
            // Reference editing needs exactly one selected expression that has at least one
            // reference entry.
            this.btnReference.IsEnabled = (gridExpression.SelectedItems.Count == 1 && this.listBoxReference.Items.Count > 0);
            ChangeModityBtnForExp(isAllStop, isAllNotDown);
        }

        /// <summary>
        /// Shared labeling rule: if any row is issued or pending issue, or all rows are stopped,
        /// the button reads as view and is forced enabled. Otherwise it reads as modify and keeps
        /// its computed state.
        /// </summary>
        private void ChangeModityBtnForVerify(bool isAllStop, bool isAllNotDown)
        {
            if (!isAllNotDown || isAllStop)
            {
                this.btnModifyVerify.Content = " 查 看 ";
                this.btnModifyVerify.IsEnabled = true;
            }
            else
            {
                this.btnModifyVerify.Content = " 修 改 ";
            }
        }

        private void ChangeModityBtnForExp(bool isAllStop, bool isAllNotDown)
        {
            // Same rule as for methods. The forced enable overrides the single-selection check in
            // SetExpressionButtonState, so view is enabled even with zero or several expressions
            // selected.
            if (!isAllNotDown || isAllStop)
            {
                this.btnModifyExpression.Content = " 查 看 ";
                this.btnModifyExpression.IsEnabled = true;
            }
            else
            {
                this.btnModifyExpression.Content = " 修 改 ";
            }
        }

        #endregion
        #region --------------改动检查-------------
        /// <summary>
        /// Any change to the number, name, audit point or gist enables Apply; nothing ever disables
        /// it again in this view.
        /// </summary>
        private void AttachEditControlEvent()
        {
            this.txtRuleNO.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            this.txtRuleName.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            this.txtAuditAim.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            this.auditGistView.ChangeEvent += new EventHandler(auditGistView_ChangeEvent);
        }

        /// <summary>
        /// Forwards gist changes to the text handler, which ignores its arguments.
        /// </summary>
        void auditGistView_ChangeEvent(object sender, EventArgs e)
        {
            TextBox_TextChanged(null, null);
        }
        #endregion
        #region 验证

        /// <summary>
        /// 规则编号验证
        /// </summary>
        /// <returns>验证结果</returns>
        private bool ValidateRuleNO()
        {
            // Text is trimmed first, so a value made only of spaces is treated as empty.
            string RuleNO = this.txtRuleNO.Text.Trim();
            if (string.IsNullOrEmpty(RuleNO))
            {
                this.txtRuleNO.Focus();
                Dialogs.Prompt("请输入规则编号。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 稽核要点验证
        /// </summary>
        /// <returns>验证结果</returns>
        private bool ValidateAuditAim()
        {
            string auditAim = this.txtAuditAim.Text.Trim();
            if (string.IsNullOrEmpty(auditAim))
            {
                this.txtAuditAim.Focus();
                Dialogs.Prompt("请输入稽核要点。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 规则名称验证
        /// </summary>
        /// <returns>验证结果</returns>
        private bool ValidateRuleName()
        {
            string ruleName = this.txtRuleName.Text.Trim();
            if (string.IsNullOrEmpty(ruleName))
            {
                this.txtRuleName.Focus();
                Dialogs.Prompt("请输入规则名称。");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 验证规则编号和规则名称是否存在
        /// </summary>
        /// <returns></returns>
        private bool ValidateRuleNoAndName()
        {
            // The controller returns a code: 1 means the number exists, 2 the name, 3 both. Any
            // other value, including 0, passes.
            int Code = ruleController.ValidateRuleNOAndName(ViewModel.CurrentEditRule);
            if (Code == 1)
            {
                this.txtRuleNO.Focus();
                Dialogs.Prompt("规则编号已经存在。");
                return false;
            }
            else if (Code == 2)
            {
                this.txtRuleName.Focus();
                Dialogs.Prompt("规则名称已经存在。");
                return false;
            }
            else if (Code == 3)
            {
                this.txtRuleNO.Focus();
                Dialogs.Prompt("规则编号和规则名称已经存在。");
                return false;
            }
            return true;
        }
      #endregion

        /// <summary>
        /// Selects the first method once the grid loads, giving the form an initial selection; an
        /// empty grid stays unselected.
        /// </summary>
        private void GridRuleVerify_Loaded(object sender, RoutedEventArgs e)
        {
            if (gridRuleVerify.Items.Count > 0)
            {
                gridRuleVerify.SelectedItem = gridRuleVerify.Items[0];
            }
        }

        /// <summary>
        /// Text fields always become read-only. The buttons are hidden only at a non-first data
        /// center, so at the first data center the method and expression actions stay available.
        /// </summary>
        private void SetSeeDownState()
        {
            this.txtRuleNO.IsReadOnly = true;
            this.txtRuleName.IsReadOnly = true;
            this.txtAuditAim.IsReadOnly = true;
            this.auditGistView.IsReadOnly = true;
            if (!PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter)
            {
                this.btnViewVerify.Visibility = Visibility.Visible;
                this.btnAddVerify.Visibility = Visibility.Collapsed;
                this.btnModifyVerify.Visibility = Visibility.Collapsed;
                this.btnDeleteVerify.Visibility = Visibility.Collapsed;
                this.btnStopVerify.Visibility = Visibility.Collapsed;
                this.btnStartVerify.Visibility = Visibility.Collapsed;
                this.btnDownVerify.IsEnabled = false;
                this.btnViewExpression.Visibility = Visibility.Visible;
                this.btnAddExpression.Visibility = Visibility.Collapsed;
                this.btnModifyExpression.Visibility = Visibility.Collapsed;
                this.btnDeleteExpression.Visibility = Visibility.Collapsed;
                this.btnReference.Visibility = Visibility.Collapsed;
                this.btnStopExpression.Visibility = Visibility.Collapsed;
                this.btnStartExpression.Visibility = Visibility.Collapsed;
                this.btnDownExpression.IsEnabled = false;
                this.btnAddExpression.Visibility = Visibility.Collapsed;
                // Here Cancel reads as confirm rather than close, but it still runs
                // BtnCancel_Click and reverts the context.
                this.btnCancel.Content = "确定";
                this.btnOK.Visibility = Visibility.Collapsed;
                this.btnApply.Visibility = Visibility.Collapsed;
                this.gridDownVerify.Visibility = Visibility.Collapsed;
                this.gridDownExpression.Visibility = Visibility.Collapsed;
                this.btnChangeCatalog.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void GridRuleVerify_DataLoaded(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Gives the reference button a black foreground when enabled and gray when disabled.
        /// </summary>
        private void BtnReference_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.btnReference.IsEnabled)
            {
                this.btnReference.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                this.btnReference.Foreground = new SolidColorBrush(Colors.Gray);
            }
        }

        /// <summary>
        /// Opens the catalog picker and moves the rule to the chosen catalog.
        /// </summary>
        private void BtnChangeCatalog_Click(object sender, RoutedEventArgs e)
        {
            PrileVex.AM.CommonModule.View.Interface.ISelectRuleCatalogView selectRuleCatalogView = new PrileVex.AM.CommonModule.SelectRuleCatalogView();
            selectRuleCatalogView.ShowDialog(delegate(object obj, WindowClosedEventArgs arg)
               {
                   bool? dialogResult = arg.DialogResult;
                   // Anything other than a DialogResult of true, including null, leaves the rule's
                   // catalog unchanged.
                   if (!(dialogResult.GetValueOrDefault() && dialogResult.HasValue))
                   {
                       return;
                   }
                   this.ViewModel.CurrentEditRule.ruleCatalogId = selectRuleCatalogView.SelectedCatalog.catalogId;
                   this.ViewModel.CurrentEditRule.CatalogName = selectRuleCatalogView.SelectedCatalog.catalogName;
               }, PrileVex.AM.ServiceProxy.Helper.CatalogType.SelectRuleSceneCatalogMenu);
        }

        /// <summary>
        /// Layout selected through the WindowType property: See is fully read-only, Manager keeps
        /// the editable layout, and SeeDown is read-only for the text fields, with buttons locked
        /// only at a non-first data center.
        /// </summary>
        public enum RuleEditViewWindowType
        {
            See = 0,
            Manager = 1,
            SeeDown = 2,
        }
    }
}
