/*
 * Drives a three-level audit screen with a tree of rule categories, rules and verification
 * methods, beside one of three grids (rules, methods or expressions) that is shown according to
 * the selected tree node. Most toolbar handlers first check which grid is visible and pass its
 * selected rows to the matching controller. The rule, verify and expression controllers are all
 * given the same view model, which holds the loaded lists, the current tree node and the objects
 * being edited. Button states are recomputed from the selected rows' stop, send-down and share
 * flags after each selection or action. Reloading clears and resets DataContext, then walks the
 * tree over several dispatcher passes to select the first category that holds rules.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using Telerik.Windows.Controls.GridView;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.CommonModule.View.Interface;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.Models;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.External;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.CommonModule.View;
using PrileVex.Portal.Common.UnityModel.View;
using PrileVex.Portal.Services.AppServices;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.AM.Common.Async;
using PrileVex.Portal.Interfaces.ViewAction.ActionStatus;
using PrileVex.Portal.Interfaces.ViewAction;
using System.Collections.Generic;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.RIA.Base.BO;
using PrileVex.AM.Common.Context;
using System.Windows.Threading;

namespace PrileVex.AM.Rule.View
{
    public partial class RuleView : UserControl, IRuleView, IViewBase
    {
        /// <summary>
        /// Handles rules. Through its VerifyController and ExpController properties, set in the
        /// constructor, it also reaches the other two controllers, and its CanDeleteRuleVerify
        /// drives the delete and reference checks.
        /// </summary>
        private IRuleController ruleController;
        /// <summary>
        /// Loads, adds, stops, starts and sends down the verification methods shown in
        /// gridRuleVerify.
        /// </summary>
        private IVerifyController verifyController;
        /// <summary>
        /// Loads, adds, stops, starts and sends down the expressions shown in gridExpression.
        /// </summary>
        private IExpController expController;
        private DateTime lastLeftButtonUpTime;
        public IRuleViewModel ViewModel { get; set; }
        public RuleView()
        {
            InitializeComponent();

            // The final true registers the handler for handled events too, so a double-click still
            // arrives after the cell has marked it handled. All three grids share one handler,
            // which opens the modify flow.
            this.gridRule.AddHandler(GridViewCell.CellDoubleClickEvent, new EventHandler<RadRoutedEventArgs>(this.OnCellDoubleClick), true);
            this.gridRuleVerify.AddHandler(GridViewCell.CellDoubleClickEvent, new EventHandler<RadRoutedEventArgs>(this.OnCellDoubleClick), true);
            this.gridExpression.AddHandler(GridViewCell.CellDoubleClickEvent, new EventHandler<RadRoutedEventArgs>(this.OnCellDoubleClick), true);

            // The view model and the three controllers come from the AppServices container. Each
            // controller is handed the same view model instance, so a list loaded by one
            // controller is seen by the view and by the others.
            ViewModel = AppServices.Instance.GetObject<IRuleViewModel>();
            ruleController = AppServices.Instance.GetObject<IRuleController>();
            ruleController.ViewModel = ViewModel;
            verifyController = AppServices.Instance.GetObject<IVerifyController>();
            verifyController.ViewModel = ViewModel;
            expController = AppServices.Instance.GetObject<IExpController>();
            expController.ViewModel = ViewModel;

            // The rule controller keeps references to the other two controllers, and CanExpDown
            // reaches the expression controller through this property. Setting ViewModel again
            // through these properties sets it on the same instances assigned just above.
            this.ruleController.VerifyController = this.verifyController;
            this.ruleController.ExpController = this.expController;
            this.ruleController.VerifyController.ViewModel = ViewModel;
            this.ruleController.ExpController.ViewModel = ViewModel;

            // All buttons start disabled. open and SetButtonState turn them on later, once a tree
            // node and grid rows are selected.
            this.DisableButtons();
            // Loads the tree's data into the view model. DataContext is only assigned afterwards,
            // at the end of the constructor.
            this.ruleController.LoadBusinessObject(null);
            // Listens for portal view actions on the publisher's thread, with a strong subscriber
            // reference (the true argument) and no filter. ReLoadData decides what each status
            // does.
            AppServices.Instance.EventAggregator.GetEvent<ViewActionInfrastructure>().Subscribe(new Action<PrileVex.Portal.Interfaces.ViewAction.ActionStatus.Status>
                (this.ReLoadData), Microsoft.Practices.Composite.Presentation.Events.ThreadOption.PublisherThread, true, null);
            this.DataContext = ViewModel;
        }

        /// <summary>
        /// Set once the first rule node has been selected by TvAudit_Expanded, so later expansions
        /// do not move the selection again. Nothing in this class resets it.
        /// </summary>
        private bool isFocusedFirstRuleNode = false;

        #region IViewBase成员
        /// <summary>
        /// Both IViewBase members are no-ops; reloading goes through RefreshMain instead.
        /// </summary>
        void IViewBase.Refresh() { }
        void IViewBase.SizeChange() { }
        #endregion
        /// <summary>
        /// Only a Save status rebuilds the tree and grid through RefreshMain; every other status is
        /// ignored.
        /// </summary>
        private void ReLoadData(PrileVex.Portal.Interfaces.ViewAction.ActionStatus.Status status)
        {
            switch (status)
            {
                case Status.Save:
                    this.RefreshMain();
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Double-clicking a data cell in any of the three grids behaves like pressing Modify, and
        /// header cells are skipped.
        /// </summary>
        private void OnCellDoubleClick(object sender, RadRoutedEventArgs args)
        {
            GridViewCellBase cell = args.OriginalSource as GridViewCellBase;
            if (cell.GetType() != typeof(GridViewHeaderCell))
            {
                // Going through btnModify.IsEnabled keeps the double-click under the same rule as
                // the button, which SetButtonState enables only when exactly one row is selected.
                if (this.btnModify.IsEnabled)
                {
                    this.BtnModify_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Opens the category management dialog for rule catalogs. If it closes with OK,
        /// TypeManageWindow_Closed reloads the tree.
        /// </summary>
        private void BtnTypeManage_Click(object sender, RoutedEventArgs e)
        {
            IRuleCatalogManageView view = new RuleCatalogManageView();
            view.ShowDialog(this.TypeManageWindow_Closed, PrileVex.AM.ServiceProxy.Helper.CatalogType.Rule);
        }

        /// <summary>
        /// Adds a child at the level the visible grid shows: a rule into the selected category, a
        /// method into the selected rule, or an expression into the selected method. The tree
        /// node's nodeData is cast to the type that matches the grid, which relies on open having
        /// shown that grid for that node type.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.gridRule.Visibility == Visibility.Visible)
            {
                if (this.tvAudit.SelectedItem == null)
                {
                    Dialogs.Prompt("请选择规则分类。");
                    return;
                }
                RuleCatalog catalog = (this.tvAudit.SelectedItem as TreeNodeInfo).nodeData as RuleCatalog;
                this.ruleController.AddRule(catalog, delegate
                {
                    // A rule saved into another category is not in this grid, so the whole screen
                    // is rebuilt instead.
                    if (catalog.catalogId != ViewModel.CurrentEditRule.ruleCatalogId)
                    {
                        this.RefreshMain();
                        return;
                    }
                    // The rule stayed in this category, so only the rule list is reloaded and the
                    // grid rebound, and the tree is left as it is.
                    ruleController.LoadRuleList(ViewModel.CurrentTreeNodeCatalog.catalogId);
                    this.gridRule.ItemsSource = ViewModel.RuleList.list;
                    this.gridRule.Rebind();
                });
            }
            else if (this.gridRuleVerify.Visibility == Visibility.Visible)
            {
                // While the method grid is visible, the selected tree node is a rule, and it
                // receives the new method.
                Models.Rule.Rule rule = (this.tvAudit.SelectedItem as TreeNodeInfo).nodeData as Models.Rule.Rule;
                this.verifyController.AddRuleVerify(rule, delegate
                {
                    this.gridRuleVerify.ItemsSource = ViewModel.VerifyList.list;
                    this.gridRuleVerify.Rebind();
                });
            }
            else if (this.gridExpression.Visibility == Visibility.Visible)
            {
                RuleVerify ruleVerify = (this.tvAudit.SelectedItem as TreeNodeInfo).nodeData as RuleVerify;
                // An expression can only be added once its method has a result type.
                // EXPRESULTTYPE.NULL blocks the add with a prompt.
                if (ruleVerify.expType != EXPRESULTTYPE.NULL)
                {
                    this.expController.AddExpression(ruleVerify);
                }
                else
                {
                    Dialogs.Prompt("表达式所属稽核方法未设置结果类型，请设置结果类型后再新增表达式。");
                }
            }
        }

        /// <summary>
        /// Edits the single selected row of the visible grid. SetButtonState enables Modify only
        /// for exactly one selected row, which also gates the double-click path.
        /// </summary>
        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            if (this.gridRule.Visibility == Visibility.Visible)
            {
                if (this.tvAudit.SelectedItem == null)
                {
                    Dialogs.Prompt("请选择规则分类。");
                    return;
                }
                Models.Rule.Rule rule = this.gridRule.SelectedItem as Models.Rule.Rule;
                // The category name is looked up from ruleCatalogId before editing, so the rule
                // carries it into the edit.
                rule.CatalogName = this.ruleController.GetCatalogNameById(rule.ruleCatalogId);
                // Two callbacks are passed: the first rebuilds the whole screen through
                // RefreshMain, the second only rebinds the rule grid. The controller decides which
                // one runs.
                this.ruleController.ModifyRule(rule, delegate { this.RefreshMain(); }, delegate { this.gridRule.Rebind(); });
            }
            else if (this.gridRuleVerify.Visibility == Visibility.Visible)
            {
                RuleVerify ruleVerify = this.gridRuleVerify.SelectedItem as RuleVerify;
                this.verifyController.ModifyRuleVerify(ruleVerify, delegate { this.gridRuleVerify.Rebind(); });
            }
            else if (this.gridExpression.Visibility == Visibility.Visible)
            {
                // For expressions, the owning method comes from the selected tree node rather than
                // from the row.
                RuleVerify ruleVerify = (this.tvAudit.SelectedItem as TreeNodeInfo).nodeData as RuleVerify;
                Expression expression = this.gridExpression.SelectedItem as Expression;
                this.expController.ModifyExpression(ruleVerify, expression, delegate { this.gridExpression.Rebind(); });
            }
        }

        /// <summary>
        /// Rebuilds the screen from scratch. DataContext is cleared and the tree data reloaded; in
        /// a later dispatcher pass the view model is attached again, and TvAudit_Loaded selects the
        /// first category with rules. Queuing the two steps separately lets the null DataContext
        /// take effect before the same view model is bound again, so the bindings are read afresh.
        /// </summary>
        private void RefreshMain()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                // The rule grid stays disabled until a category node is selected again; open
                // re-enables it for RuleCatalog nodes.
                this.gridRule.IsEnabled = false;
                this.DataContext = null;
                this.ruleController.LoadBusinessObject(null);
                this.Dispatcher.BeginInvoke(delegate
                {
                    this.DataContext = ViewModel;
                    this.TvAudit_Loaded(null, null);
                });
            });
        }

        /// <summary>
        /// Close handler for the expression editor. OK pushes the edit through
        /// UpdateFileQueryExpression. Any other result, false or null, calls CancelUpdate on the
        /// expression held as the view model's current edit.
        /// </summary>
        private void OnExpModifyViewClose(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                this.expController.UpdateFileQueryExpression();
            }
            else
            {
                ViewModel.CurrentEditExpression.CancelUpdate();
            }
        }

        /// <summary>
        /// 删除前，检查是否可以删除
        /// true　不可删除
        /// false 可以删除
        /// </summary>
        /// <returns></returns>
        private bool CheckCannotDelete()
        {
            // Checks run against whichever grid is visible: references first, then sharing. Only
            // the first failing check shows its prompt.
            bool result = false;
            RadGridView gridtmep = null;

            if (this.gridRule.Visibility == Visibility.Visible)
                gridtmep = this.gridRule;
            else if (this.gridRuleVerify.Visibility == Visibility.Visible)
                gridtmep = this.gridRuleVerify;
            else if (this.gridExpression.Visibility == Visibility.Visible)
                gridtmep = this.gridExpression;

            if (GetRefState(gridtmep))
            {
                Dialogs.Prompt("被项目或项目类型引用，无法删除。");
                result = true;
            }
            else if (IsContainShare(gridtmep))
            {
                Dialogs.Prompt("所选内容已共享，无法删除。");
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns true if any selected row has isShare set, and stops at the first shared row. In
        /// the first data center the result is always false, whatever the rows hold, so shared rows
        /// never block deletion there.
        /// </summary>
        private bool IsContainShare(RadGridView gridTemp)
        {
            bool isShare = false;
            for (int i = 0; i < gridTemp.SelectedItems.Count; i++)
            {
                if (gridTemp.SelectedItems[i] is Models.Rule.Rule)
                {
                    Models.Rule.Rule temp = gridTemp.SelectedItems[i] as Models.Rule.Rule;
                    isShare = temp.isShare;

                }
                else if (gridTemp.SelectedItems[i] is Models.Rule.RuleVerify)
                {
                    Models.Rule.RuleVerify temp = gridTemp.SelectedItems[i] as Models.Rule.RuleVerify;
                    isShare = temp.isShare;
                }
                else if (gridTemp.SelectedItems[i] is Expression)
                {
                    Expression temp = gridTemp.SelectedItems[i] as Expression;
                    isShare = temp.isShare;
                }
                if (isShare)
                {
                    break;
                }
            }
            if (SystemContextProxy.Instance.IsFirstDataCenter)
            {
                // 总公司可以删除共享稽核规则
                return false;
            }
            return isShare;
        }

        /// <summary>
        /// Each branch asks for confirmation before deleting. The empty first branch means a failed
        /// CheckCannotDelete has already shown its prompt, and nothing else happens.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            string type;
            if (CheckCannotDelete()) { }

            else if (this.gridRule.Visibility == Visibility.Visible)
            {
                type = "稽核规则";
                Dialogs.Confirm(string.Format("确定要删除当前选择的{0}吗？", type),
                                         delegate(object sender1, WindowClosedEventArgs e1)
                                         {
                                             if (e1.DialogResult == true)
                                             {
                                                 this.DeleteRule();
                                             }
                                         });

            }
            else if (this.gridRuleVerify.Visibility == Visibility.Visible)
            {
                type = "稽核方法";
                Dialogs.Confirm(string.Format("确定要删除当前选择的{0}吗？", type),
                                         delegate(object sender1, WindowClosedEventArgs e1)
                                         {
                                             if (e1.DialogResult == true)
                                             {
                                                 // Deletes by always taking item 0 until the
                                                 // selection is empty. The loop depends on each
                                                 // DeleteRuleVerify call removing that item from the
                                                 // grid's selection.
                                                 while (this.gridRuleVerify.SelectedItems.Count > 0)
                                                 {
                                                     RuleVerify ruleVerify = this.gridRuleVerify.SelectedItems[0] as RuleVerify;
                                                     this.verifyController.DeleteRuleVerify(ruleVerify);
                                                 }
                                                 this.gridRuleVerify.Rebind();
                                             }
                                         });

            }
            else if (this.gridExpression.Visibility == Visibility.Visible)
            {
                type = "稽核表达式";
                Dialogs.Confirm(string.Format("确定要删除当前选择的{0}吗？", type),
                                         delegate(object sender1, WindowClosedEventArgs e1)
                                         {
                                             if (e1.DialogResult == true)
                                             {
                                                 // Same pattern as for methods: the loop depends on
                                                 // DeleteExpression removing item 0 from the
                                                 // selection each time.
                                                 while (gridExpression.SelectedItems.Count > 0)
                                                 {
                                                     Expression expression = gridExpression.SelectedItems[0] as Expression;
                                                     this.expController.DeleteExpression(expression);
                                                 }
                                                 this.gridExpression.Rebind();
                                             }
                                         });

            }
        }

        /// <summary>
        /// The selection is first copied into a separate list, so the loop walks a list the grid
        /// cannot change while rules are being deleted. Rules are deleted from last to first, and
        /// the grid is then rebound to the view model's rule list.
        /// </summary>
        private void DeleteRule()
        {
            List<Models.Rule.Rule> ruleLst = new List<Models.Rule.Rule>();
            foreach (Models.Rule.Rule temp in this.gridRule.SelectedItems)
            {
                ruleLst.Add(temp);
            }
            for (int i = ruleLst.Count - 1; i >= 0; i--)
            {
                ruleController.DeleteRule(ruleLst[i]);
            }
            this.gridRule.ItemsSource = ViewModel.RuleList.list;
            this.gridRule.Rebind();
        }
        /// <summary>
        /// Saves a copy of the selected row of the visible grid through the matching controller.
        /// Rules go through a catalog built from their own category id, methods go under the
        /// selected rule node, and expressions under the selected method node.
        /// </summary>
        private void BtnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (this.gridRule.Visibility == Visibility.Visible)
            {
                if (this.tvAudit.SelectedItem == null)
                {
                    Dialogs.Prompt("请选择规则分类。");
                    return;
                }
                // The new RuleCatalog gets only catalogId, the source rule's category. The
                // callback compares this value against the saved rule's category.
                RuleCatalog ruleCatalog = new RuleCatalog();
                Models.Rule.Rule rule = this.gridRule.SelectedItem as Models.Rule.Rule;
                ruleCatalog.catalogId = rule.ruleCatalogId;
                this.ruleController.SaveAsRule(ruleCatalog, rule, delegate(Object obj)
                {
                    // If the copy ended up in another category, the tree has to change too, so the
                    // whole screen is rebuilt. Otherwise only the grid source and the buttons are
                    // refreshed.
                    if (ruleCatalog.catalogId != ViewModel.CurrentEditRule.ruleCatalogId)
                    {
                        this.RefreshMain();
                        return;
                    }
                    this.gridRule.ItemsSource = ViewModel.RuleList.list;
                    this.SetButtonState(this.gridRule);
                });
            }
            else if (this.gridRuleVerify.Visibility == Visibility.Visible) 
            {
                Models.Rule.Rule rule = (this.tvAudit.SelectedItem as TreeNodeInfo).nodeData as Models.Rule.Rule;
                RuleVerify ruleVerify = this.gridRuleVerify.SelectedItem as RuleVerify;
                this.verifyController.SaveAsRuleVerify(rule, ruleVerify, delegate(Object obj)
                {
                    this.gridRuleVerify.ItemsSource = ViewModel.VerifyList.list;
                    this.gridRuleVerify.Rebind();
                });
            }
            else if (this.gridExpression.Visibility == Visibility.Visible) 
            {
                RuleVerify ruleVerify = (this.tvAudit.SelectedItem as TreeNodeInfo).nodeData as RuleVerify;
                Expression expression = this.gridExpression.SelectedItem as Expression;
                this.expController.SaveAsExpression(ruleVerify, expression);
            }
        }

        /// <summary>
        /// Checks the selected rules, then opens StopView. StopView_Closed applies the stop when
        /// the dialog closes.
        /// </summary>
        private void StopRule()
        {
            if (this.tvAudit.SelectedItem == null)
            {
                Dialogs.Prompt("请选择规则分类。");
                return;
            }
            IBusinessDataSetObject<Models.Rule.Rule> ruleList = new BusinessDataSetObject<Models.Rule.Rule>();
            for (int i = 0; i < this.gridRule.SelectedItems.Count; i++)
            {
                Models.Rule.Rule temp = this.gridRule.SelectedItems[i] as Models.Rule.Rule;
                // Outside the first data center, a rule that has been sent down or is waiting to
                // be sent down (isAlreadyDown or isNeedDown) cannot be stopped. A single such rule
                // cancels the whole action before any dialog opens.
                if ((temp.isAlreadyDown || temp.isNeedDown) 
                    && !SystemContextProxy.Instance.IsFirstDataCenter)
                {
                    Dialogs.Prompt("上级下发的规则不可停用。");
                    return;
                }
                ruleList.list.Add(temp);
            }
            // ruleList is passed to the dialog, but StopView_Closed reads the grid's selection
            // again when it applies the stop.
            IStopView stopView = new StopView();
            stopView.ShowDialog(new EventHandler<WindowClosedEventArgs>(StopView_Closed), ruleList);
        }

        /// <summary>
        /// Same check as StopRule, for methods. The stop date is then picked in SelectStopDateView
        /// through ShowRuleVerifyStopDate.
        /// </summary>
        private void StopRuleVerify()
        {
            IBusinessDataSetObject<RuleVerify> ruleVerifyList = new BusinessDataSetObject<RuleVerify>();
            for (int i = 0; i < this.gridRuleVerify.SelectedItems.Count; i++)
            {
                RuleVerify temp = this.gridRuleVerify.SelectedItems[i] as RuleVerify;
                if ((temp.isAlreadyDown || temp.isNeedDown)
                    && !SystemContextProxy.Instance.IsFirstDataCenter)
                {
                    Dialogs.Prompt("上级下发的稽核方法不可停用。");
                        
                    return;
                }
                ruleVerifyList.list.Add(temp);
            }
            ShowRuleVerifyStopDate(ruleVerifyList);
        }

        /// <summary>
        /// Same check, for expressions. ShowExpressionStopDate then asks for the stop date.
        /// </summary>
        private void StopExp()
        {
            IBusinessDataSetObject<Expression> expressionList = new BusinessDataSetObject<Expression>();
            for (int i = 0; i < this.gridExpression.SelectedItems.Count; i++)
            {
                Expression temp = this.gridExpression.SelectedItems[i] as Expression;
                if ((temp.isAlreadyDown || temp.isNeedDown)
                    && !SystemContextProxy.Instance.IsFirstDataCenter)
                {
                    Dialogs.Prompt("上级下发的表达式不可停用。");
                    return;
                }
                expressionList.list.Add(temp);
            }
            ShowExpressionStopDate(expressionList);
        }

        /// <summary>
        /// Runs the stop flow for the visible grid. SetButtonState enables this button only when at
        /// least one selected row is not stopped.
        /// </summary>
        private void BtnStopUse_Click(object sender, RoutedEventArgs e)
        {
            if (this.gridRule.Visibility == Visibility.Visible)
            {
                this.StopRule();
            }
            else if (this.gridRuleVerify.Visibility == Visibility.Visible)
            {
                this.StopRuleVerify();
            }
            else if (this.gridExpression.Visibility == Visibility.Visible)
            {
                this.StopExp();
            }
        }

        /// <summary>
        /// Builds a confirmation text that names the expressions to stop and shows the stop-date
        /// dialog. On OK, the chosen date is set on each expression that is not yet stopped, and
        /// the whole list goes to StopExpression.
        /// </summary>
        private void ShowExpressionStopDate(IBusinessDataSetObject<Expression> expressionList)
        {
            SelectStopDateView stopDateView = new SelectStopDateView();
            StringBuilder expAsString = new StringBuilder();
            string title = "你确定要对以下表达式进行停用？";
            string labelText = "表达式名称：";
            //给SelectStopDate界面赋值
            if (expressionList.list.Count < 5)
            {
                // Fewer than five expressions are all listed, one per line. Five or more show only
                // the first three names, then the total count.
                foreach (Expression temp in expressionList.list)
                {
                    expAsString.AppendFormat("{0},\n", temp.expContent);
                }
            }
            else
            {
                expAsString.AppendFormat("{0},\n", expressionList.list[0].expContent);
                expAsString.AppendFormat("{0},\n", expressionList.list[1].expContent);
                expAsString.AppendFormat("{0},", expressionList.list[2].expContent);
                expAsString.AppendFormat("等{0}个表达式,\n", expressionList.list.Count);
            }
            // Drops the comma and newline after the last entry. Two expressions a and b give
            // 'a,\nb,\n', which ends as 'a,\nb'. Seven give 'a,\nb,\nc,等7个表达式'. The list is never
            // empty here, because the stop button stays disabled when nothing is selected.
            expAsString.Remove((expAsString.Length - 2), 2);
            stopDateView.SetHintInfo(title, labelText, expAsString.ToString());
            Dialogs.ShowModelDialog(stopDateView, "停用", delegate(object sender, WindowClosedEventArgs e)
            {
                if (stopDateView.IsClickOk == true)
                {
                    // Rows that are already stopped keep their existing stopDate, but the whole
                    // list, stopped or not, still goes to the controller.
                    foreach (Expression temp in expressionList.list)
                    {
                        if (temp.isStop == false)
                        {
                            temp.stopDate = stopDateView.SelectedStopDate;
                        }
                    }
                    this.expController.StopExpression(expressionList);
                    this.SetButtonState(this.gridExpression);
                    this.gridExpression.Rebind();
                }
            }, null);
        }

        /// <summary>
        /// Same flow as ShowExpressionStopDate, for methods. After stopping, UpdateVerifyTreeState
        /// refreshes the tree icons of the stopped methods.
        /// </summary>
        private void ShowRuleVerifyStopDate(IBusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            SelectStopDateView stopDateView = new SelectStopDateView();
            StringBuilder expAsString = new StringBuilder();
            string title = "你确定要对以下稽核方法进行停用？";
            string labelText = "稽核方法名称：";
            //给SelectStopDate界面赋值
            if (ruleVerifyList.list.Count < 5)
            {
                foreach (RuleVerify temp in ruleVerifyList.list)
                {
                    expAsString.AppendFormat("{0},\n", temp.verifyName);
                }
            }
            else
            {
                expAsString.AppendFormat("{0},\n", ruleVerifyList.list[0].verifyName);
                expAsString.AppendFormat("{0},\n", ruleVerifyList.list[1].verifyName);
                expAsString.AppendFormat("{0},", ruleVerifyList.list[2].verifyName);
                expAsString.AppendFormat("等{0}个稽核方法,\n", ruleVerifyList.list.Count);
            }
            // Same trimming as for expressions: the final ',\n' is removed. Five or more methods
            // end with the '等N个稽核方法' count.
            expAsString.Remove((expAsString.Length - 2), 2);
            stopDateView.SetHintInfo(title, labelText, expAsString.ToString());
            Dialogs.ShowModelDialog(stopDateView, "停用", delegate(object sender, WindowClosedEventArgs e)
            {
                if (stopDateView.IsClickOk == true)
                {
                    foreach (RuleVerify temp in ruleVerifyList.list)
                    {
                        if (temp.isStop == false)
                        {
                            temp.stopDate = stopDateView.SelectedStopDate;
                        }
                    }
                    this.verifyController.StopRuleVerify(ruleVerifyList);
                    this.SetButtonState(this.gridRuleVerify);
                    this.gridRuleVerify.Rebind();
                    this.UpdateVerifyTreeState();
                }
            }, null);
        }

        /// <summary>
        /// Starting runs in two passes. The first pass only validates, so a single rule sent down
        /// from above cancels the action before any rule is started; the second pass starts each
        /// selected rule.
        /// </summary>
        private void StartRule()
        {
            for (int i = 0; i < this.gridRule.SelectedItems.Count; i++)
            {
                Models.Rule.Rule temp = this.gridRule.SelectedItems[i] as Models.Rule.Rule;
                if ((temp.isAlreadyDown || temp.isNeedDown) 
                    && !SystemContextProxy.Instance.IsFirstDataCenter)
                {
                    Dialogs.Prompt("上级下发的规则不可启用。");
                    return;
                }
            }
            for (int i = 0; i < this.gridRule.SelectedItems.Count; i++)
            {
                this.ruleController.StartRule(this.gridRule.SelectedItems[i] as Models.Rule.Rule);
            }
            // After the controller calls, the buttons, the tree icons and the grid are refreshed,
            // in that order.
            this.SetButtonState(this.gridRule);
            this.UpdateRuleTreeState();
            this.gridRule.Rebind();
        }

        /// <summary>
        /// Same validate-then-start pattern, for methods.
        /// </summary>
        private void StartRuleVerify()
        {
            for (int i = 0; i < this.gridRuleVerify.SelectedItems.Count; i++)
            {
                RuleVerify temp = this.gridRuleVerify.SelectedItems[i] as RuleVerify;
                if ((temp.isAlreadyDown || temp.isNeedDown)
                    && !SystemContextProxy.Instance.IsFirstDataCenter)
                {
                    Dialogs.Prompt("上级下发的稽核方法不可启用。");
                    return;
                }
            }
            for (int i = 0; i < this.gridRuleVerify.SelectedItems.Count; i++)
            {
                this.verifyController.StartRuleVerify(this.gridRuleVerify.SelectedItems[i] as RuleVerify);
            }
            this.SetButtonState(this.gridRuleVerify);
            (this.ViewModel.CurrentTreeNodeInfo.nodeData as Models.Rule.Rule).isStop = false;
            // Starting any method also marks the rule of the current tree node as not stopped,
            // just above. UpdateVerifyTreeState then refreshes the icons of the started methods
            // and of that rule node.
            this.UpdateVerifyTreeState();
        }

        /// <summary>
        /// Same two-pass pattern, for expressions. Afterwards the owning method and its rule are
        /// marked as started in the tree, and btnAdd is recomputed from the method's own flags.
        /// </summary>
        private void StartExp()
        {
            for (int i = 0; i < gridExpression.SelectedItems.Count; i++)
            {
                Expression exp = this.gridExpression.SelectedItems[i] as Expression;
                if ((exp.isAlreadyDown || exp.isNeedDown)
                    && !SystemContextProxy.Instance.IsFirstDataCenter)
                {
                    Dialogs.Prompt("上级下发的表达式不可启用。");
                    return;
                }
            }
            for (int i = 0; i < gridExpression.SelectedItems.Count; i++)
            {
                Expression exp = this.gridExpression.SelectedItems[i] as Expression;
                this.expController.StartExpression(exp);
            }
            this.RefreshAuditTreeState();
            this.SetButtonState(this.gridExpression);
            RuleVerify ruleVerify = this.ViewModel.CurrentTreeNodeInfo.nodeData as RuleVerify;
            this.SetBtnAddState(ruleVerify.isStop, ruleVerify.isAlreadyDown, ruleVerify.isNeedDown);

        }

        /// <summary>
        /// Marks the selected node's method and its parent rule as not stopped, then notifies both
        /// nodes so their icons follow. This expects the selected node to be a RuleVerify whose
        /// parent holds a Rule, which is the node open pairs with the expression grid.
        /// </summary>
        private void RefreshAuditTreeState()
        {
            this.ViewModel.CurrentTreeNodeInfo = this.tvAudit.SelectedItem as TreeNodeInfo;
            (this.ViewModel.CurrentTreeNodeInfo.nodeData as RuleVerify).isStop = false;
            (this.ViewModel.CurrentTreeNodeInfo.Parent.nodeData as Models.Rule.Rule).isStop = false;
            // afterSetValue with 'imageSource' raises the change path for that property on the
            // node, so its bound icon is read again.
            BusinessObjectVisitor.Eventer.afterSetValue(this.ViewModel.CurrentTreeNodeInfo, "imageSource", null);
            BusinessObjectVisitor.Eventer.afterSetValue(this.ViewModel.CurrentTreeNodeInfo.Parent, "imageSource", null);
        }

        private void BtnStartUse_Click(object sender, RoutedEventArgs e)
        {
            if (this.gridRule.Visibility == Visibility.Visible)
            {
                this.StartRule();
            }
            else if (this.gridRuleVerify.Visibility == Visibility.Visible)
            {
                this.StartRuleVerify();
            }
            else if (this.gridExpression.Visibility == Visibility.Visible)
            {
                this.StartExp();
            }
        }

        /// <summary>
        /// Opens the rule lookup dialog with the rule controller. When it closes, whatever the
        /// result, TvAudit_Selected re-applies the current tree selection so the grid and buttons
        /// match it.
        /// </summary>
        private void BtnFind_Click(object sender, RoutedEventArgs e)
        {

            IRuleLookupView view = new RuleLookupView();
            view.ShowDialog(delegate(object obj, WindowClosedEventArgs arg) { this.TvAudit_Selected(null, null); }, this.ruleController, null);
        }

        /// <summary>
        /// Starts referencing rules from another data center. This dialog picks the data center,
        /// RefSecondDataCenter_Closed opens the rule picker, and RefSecondRule_Close saves the
        /// picked rules into the current category.
        /// </summary>
        private void BtnRefersTo_Click(object sender, RoutedEventArgs e)
        {
            IRefSecondDataCenterView view = new RefSecondDataCenterView();
            view.ShowDialog(new EventHandler<WindowClosedEventArgs>(this.RefSecondDataCenter_Closed), this.ruleController);
        }

        /// <summary>
        /// Every selected expression must be validated (IsValidate) and must not have expression
        /// items that refer to unvalidated reference items. The first failure shows its prompt,
        /// stops the check and returns false.
        /// </summary>
        private bool CanExpDown()
        {
            bool result = true;
            foreach (Expression temp in gridExpression.SelectedItems)
            {
                if (!temp.IsValidate)
                {
                    result = false;
                    Dialogs.Prompt(string.Format("表达式'{0:s}'未验证,不可下发。",temp.formula));
                    break;
                }
                if (this.ruleController.ExpController.CheckReferenceOfExpItem(temp))
                {
                    result = false;
                    Dialogs.Prompt(string.Format("表达式'{0:s}'的表达式项引用了未验证的参照项,不可下发。", temp.formula));
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Rules are sent down one at a time after a single confirmation. The grid is then rebound,
        /// so each row reloads its verification methods from the server.
        /// </summary>
        private void DownRule()
        {
            // SelectedItems is read when the user confirms, not when Down was pressed, and each
            // selected rule is sent on its own.
            Dialogs.Confirm("下发后不可修改，确定要下发吗？",
                                     delegate(object obj, WindowClosedEventArgs args)
                                     {
                                         if (args.DialogResult == true)
                                         {
                                             for (int i = 0; i < this.gridRule.SelectedItems.Count; i++)
                                             {
                                                 Models.Rule.Rule rule = this.gridRule.SelectedItems[i] as Models.Rule.Rule;
                                                 this.ruleController.DownRule(rule);
                                             }
                                             this.SetButtonState(this.gridRule);
                                             this.gridRule.Rebind();
                                         }
                                     });
        }

        /// <summary>
        /// Collects the selected methods into one list before asking, so confirming acts on the
        /// selection made when Down was pressed. After sending, each sent method is flagged
        /// isNeedDown locally, so SetButtonState treats it as sent.
        /// </summary>
        private void DownRuleVerify()
        {
            BusinessDataSetObject<RuleVerify> verifyList = new BusinessDataSetObject<RuleVerify>();
            // listItemClass is filled with this item class name before the list is handed to
            // DownVerifyList.
            verifyList.listItemClass = "prilevex.ba.am.bo.rule.RuleVerify";
            for (int i = 0; i < this.gridRuleVerify.SelectedItems.Count; i++)
            {
                RuleVerify ruleVerify = this.gridRuleVerify.SelectedItems[i] as RuleVerify;
                verifyList.list.Add(ruleVerify);
            }
            Dialogs.Confirm("下发后不可修改，确定要下发吗？",
                                     delegate(object obj, WindowClosedEventArgs args)
                                     {
                                         if (args.DialogResult == true)
                                         {
                                             this.verifyController.DownVerifyList(verifyList);
                                             foreach (RuleVerify temp in verifyList.list)
                                             {
                                                 if (!temp.isNeedDown)
                                                 {
                                                     temp.isNeedDown = true;
                                                 }
                                             }
                                             this.SetButtonState(this.gridRuleVerify);
                                         }
                                     });
        }

        /// <summary>
        /// Expressions must first pass CanExpDown. Only then is the confirmation shown and the list
        /// sent through DownExpList, after which each expression is flagged isNeedDown locally.
        /// </summary>
        private void DownExp()
        {
            if (CanExpDown())
            {
                BusinessDataSetObject<Expression> expList = new BusinessDataSetObject<Expression>();
                expList.listItemClass = "prilevex.ba.am.bo.rule.Expression";
                for (int i = 0; i < this.gridExpression.SelectedItems.Count; i++)
                {
                    Expression exp = this.gridExpression.SelectedItems[i] as Expression;
                    expList.list.Add(exp);
                }
                Dialogs.Confirm("下发后不可修改，确定要下发吗？",
                                         delegate(object obj, WindowClosedEventArgs args)
                                         {
                                             if (args.DialogResult == true)
                                             {
                                                 this.expController.DownExpList(expList);
                                                 foreach (Expression temp in expList.list)
                                                 {
                                                     if (!temp.isNeedDown)
                                                     {
                                                         temp.isNeedDown = true;
                                                     }
                                                 }
                                                 this.SetButtonState(this.gridExpression);
                                             }
                                         });
            }
        }

        /// <summary>
        /// Runs the send-down flow for the visible grid.
        /// </summary>
        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            if (this.gridRule.Visibility == Visibility.Visible)
            {
                this.DownRule();
            }
            else if (this.gridRuleVerify.Visibility == Visibility.Visible)
            {
                this.DownRuleVerify();
            }
            else if (this.gridExpression.Visibility == Visibility.Visible)
            {
                this.DownExp();
            }
        }

        /// <summary>
        /// Selects the first category that holds rules once the tree has containers. The first
        /// dispatcher pass forces layout so containers exist; the second gets the container of the
        /// first root item and starts the search there.
        /// </summary>
        private void TvAudit_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                this.tvAudit.UpdateLayout();                       
                this.Dispatcher.BeginInvoke(delegate
                {
                    RadTreeViewItem currentTemp = this.tvAudit.ItemContainerGenerator.ContainerFromIndex(0) as RadTreeViewItem;
                    this.LocateFirstNodeWithChildRules(currentTemp);
                });
            });
        }

        /// <summary>
        /// When an expanded item holds a Rule and no rule node has been focused yet, that item is
        /// scrolled into view and selected. This happens once per view.
        /// </summary>
        private void TvAudit_Expanded(object sender, RadRoutedEventArgs e)
        {
            RadTreeViewItem item = e.Source as RadTreeViewItem;
            if (!this.isFocusedFirstRuleNode && item != null)
            {
                if (item != null && ((TreeNodeInfo)item.Item).nodeData is Models.Rule.Rule)
                {
                    this.isFocusedFirstRuleNode = true;
                    item.BringIntoView();
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Buttons are disabled first, and open then re-enables the ones that depend only on the
        /// node. Buttons that depend on rows wait for a grid selection through SetButtonState.
        /// </summary>
        private void TvAudit_Selected(object sender, RadRoutedEventArgs e)
        {
            this.DisableButtons();

            RadTreeViewItem treeViewItem = this.tvAudit.SelectedContainer;
            if (treeViewItem == null)
                return;

            TreeNodeInfo nodeInfo = treeViewItem.Item as TreeNodeInfo;
            if (nodeInfo == null) return;
            // The selected node is stored in the view model, where StartRuleVerify, StartExp and
            // RefSecondRule_Close read it later.
            this.ViewModel.CurrentTreeNodeInfo = nodeInfo;

            this.open(treeViewItem, nodeInfo);
        }

        /// <summary>
        /// Shows the grid that matches the node's data type and loads its list. The root node (no
        /// data) shows an empty rule grid, a RuleCatalog shows its rules, a Rule its methods, and a
        /// RuleVerify its expressions. Any other node type only disables Add and Refers To.
        /// </summary>
        private void open(RadTreeViewItem item, TreeNodeInfo nodeInfo)
        {
            // 根节点
            if (nodeInfo.nodeData == null)
            {
                this.btnAdd.IsEnabled = false;
                this.gridRule.Visibility = Visibility.Visible;
                this.gridRuleVerify.Visibility = Visibility.Collapsed;
                this.gridExpression.Visibility = Visibility.Collapsed;
                this.gridRule.ItemsSource = null;
            }

            // 规则分类
            else if (nodeInfo.nodeData is RuleCatalog)
            {
                // A category holds either subcategories or rules. Add and Refers To are allowed
                // only when it has no children or its first child is a rule, so a category with
                // subcategories cannot take rules directly.
                this.btnAdd.IsEnabled = !item.HasItems || (item.Items[0] as TreeNodeInfo).nodeData is Models.Rule.Rule;
                this.btnAdd.SetValue(ToolTipService.ToolTipProperty, "新增稽核规则");
                this.gridRule.IsEnabled = true;
                this.gridRule.Visibility = Visibility.Visible;
                this.gridRuleVerify.Visibility = Visibility.Collapsed;
                this.gridExpression.Visibility = Visibility.Collapsed;
                
                this.ViewModel.CurrentTreeNodeCatalog = (RuleCatalog)nodeInfo.nodeData;
                this.ruleController.LoadRuleList(ViewModel.CurrentTreeNodeCatalog.catalogId);
                this.gridRule.ItemsSource = ViewModel.RuleList.list;
                this.btnRefersTo.IsEnabled = !item.HasItems || (item.Items[0] as TreeNodeInfo).nodeData is Models.Rule.Rule;
            }
            //稽核规则分类
            else if (nodeInfo.nodeData is Models.Rule.Rule)
            {
                Models.Rule.Rule rule = nodeInfo.nodeData as Models.Rule.Rule;
                this.SetBtnAddState(rule.isStop, rule.isAlreadyDown, rule.isNeedDown);
                this.btnAdd.SetValue(ToolTipService.ToolTipProperty, "新增稽核方法");
                this.gridRule.Visibility = Visibility.Collapsed;
                this.gridRuleVerify.Visibility = Visibility.Visible;
                this.gridExpression.Visibility = Visibility.Collapsed;
                this.ViewModel.CurrentTreeNodeRule = (Models.Rule.Rule)nodeInfo.nodeData;
                // The method list is loaded into ViewModel.VerifyList, and the grid is bound to
                // that list on the next line.
                this.verifyController.LoadVerifyList(ViewModel.CurrentTreeNodeRule);
                this.gridRuleVerify.ItemsSource = ViewModel.VerifyList.list;
            }
            // 稽核方法分类
            else if (nodeInfo.nodeData is RuleVerify)
            {
                RuleVerify verify = nodeInfo.nodeData as RuleVerify;
                this.SetBtnAddState(verify.isStop, verify.isAlreadyDown, verify.isNeedDown);
                this.btnAdd.SetValue(ToolTipService.ToolTipProperty, "新增稽核表达式");
                this.gridRule.Visibility = Visibility.Collapsed;
                this.gridRuleVerify.Visibility = Visibility.Collapsed;
                this.gridExpression.Visibility = Visibility.Visible;
                this.ViewModel.CurrentTreeNodeRuleVerify = (RuleVerify)nodeInfo.nodeData;
                this.expController.LoadExpressionList(ViewModel.CurrentTreeNodeRuleVerify);
                this.gridExpression.ItemsSource = ViewModel.ExpressionList.list;

                // The loaded expression list is also attached to the method object itself, so the
                // method carries its current expressions.
                this.ViewModel.CurrentTreeNodeRuleVerify.expressionList = (BusinessDataSetObject<Expression>)ViewModel.ExpressionList;
            }
            else
            {
                this.btnAdd.IsEnabled = false;
                this.btnRefersTo.IsEnabled = false;
            }
        }

        /// <summary>
        /// In the first data center only a stopped parent blocks adding children. Elsewhere a
        /// parent that is stopped, already sent down or waiting to be sent down blocks it too. For
        /// example, a running rule that has been sent down allows new methods in the first data
        /// center but not elsewhere.
        /// </summary>
        private void SetBtnAddState(bool isStop, Boolean isAlreadyDown, Boolean isNeedDown)
        {
            if (SystemContextProxy.Instance.IsFirstDataCenter)
            {
                if (isStop)
                {
                    this.btnAdd.IsEnabled = false;
                }
                else
                {
                    this.btnAdd.IsEnabled = true;
                }
            }
            else
            {
                if (isStop || isAlreadyDown || isNeedDown)
                {
                    this.btnAdd.IsEnabled = false;
                }
                else
                {
                    this.btnAdd.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Ignores selection events whose source is not gridRule itself; the next two handlers do
        /// the same for their own grids.
        /// </summary>
        private void GridRule_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (e.Source.Equals(gridRule))
            {
                this.SetButtonState(e.Source as RadGridView);
            }
        }

        private void GridRuleVerify_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (e.Source.Equals(gridRuleVerify))
            {
                this.SetButtonState(e.Source as RadGridView);
            }
        }

        private void GridExpression_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (e.Source.Equals(gridExpression))
            {
                this.SetButtonState(e.Source as RadGridView);
            }
        }

        /// <summary>
        /// Each time a row loads, the rule's methods are fetched from the verify controller and
        /// stored on the rule. The row can only expand when it has at least one method.
        /// GetRuleRefState later reads this ruleVerifyList when checking deletes.
        /// </summary>
        private void GridRule_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            Models.Rule.Rule rule = ((FrameworkElement)e.Row).DataContext as Models.Rule.Rule;
            if (rule != null)
            {
                rule.ruleVerifyList = (BusinessDataSetObject<RuleVerify>)this.verifyController.GetRuleVerifyList(rule);
                rule.MergeChangeLog();
                (e.Row as GridViewRow).IsExpandable = rule.ruleVerifyList.list.Count > 0;
            }
        }

        /// <summary>
        /// Same for methods: the row's expressions are fetched and stored on the method, and the
        /// row expands only if there are any.
        /// </summary>
        private void GridRuleVerify_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            RuleVerify ruleVerify = ((FrameworkElement)e.Row).DataContext as RuleVerify;
            if (ruleVerify != null)
            {
                ruleVerify.expressionList = this.expController.GetExpressionList(ruleVerify);
                (e.Row as GridViewRow).IsExpandable = ruleVerify.expressionList.list.Count > 0;
            }
        }

        /// <summary>
        /// Expression rows use the expressionItemList they already hold, with no fetch, and are
        /// expandable only when it has items.
        /// </summary>
        private void GridExpression_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            Expression expression = ((FrameworkElement)e.Row).DataContext as Expression;
            if (expression != null)
            {
                (e.Row as GridViewRow).IsExpandable = expression.expressionItemList.list.Count > 0;
            }
        }

        /// <summary>
        /// Closes the drop-down first. The first list entry expands the tree down to rule level
        /// with rule nodes collapsed; any other entry expands every node.
        /// </summary>
        private void LstExpand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.btnExpandSelect.IsOpen)
            {
                this.btnExpandSelect.IsOpen = false;
            }
            if ((sender as ListBox).SelectedIndex == 0)
            {
                RadTreeViewItem currentTemp = this.tvAudit.ItemContainerGenerator.ContainerFromIndex(0) as RadTreeViewItem;
                this.ExpandToRule(currentTemp);
            }
            else
            {
                this.tvAudit.ExpandAll();
            }

        }

        private void GridRule_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Turns off every toolbar button. The constructor and each tree selection call it, so no
        /// button stays enabled for the previous node.
        /// </summary>
        private void DisableButtons()
        {
            this.btnAdd.IsEnabled = false;
            this.btnModify.IsEnabled = false;
            this.btnDelete.IsEnabled = false;
            this.btnSaveAs.IsEnabled = false;
            this.btnStopUse.IsEnabled = false;
            this.btnStartUse.IsEnabled = false;
            this.btnDown.IsEnabled = false;
            this.btnRefersTo.IsEnabled = false;
        }
        /// <summary>
        /// Recomputes the buttons that depend on rows from the selection of a visible grid; a
        /// hidden or null grid is ignored. Stop is enabled when any row is running and Start when
        /// any row is stopped. With no selection every flag stays true, so Stop, Start, Down and
        /// Modify are all disabled.
        /// </summary>
        private void SetButtonState(RadGridView gridTemp)
        {
            if (gridTemp == null || gridTemp.Visibility != Visibility.Visible)
            {
                return;
            }
            bool isAllStop = true;
            bool isAllStart = true;
            bool isAllNotNeedDown = true;
            bool isAllNotDown = true;
            bool isAllNotAlreadyDown = true;
            for (int i = 0; i < gridTemp.SelectedItems.Count; i++)
            {
                bool isStop = false;
                bool isDown = false;
                if (gridTemp.SelectedItems[i] is Models.Rule.Rule)
                {

                    Models.Rule.Rule temp = gridTemp.SelectedItems[i] as Models.Rule.Rule;
                    isStop = temp.isStop;
                    isDown = temp.isNeedDown || temp.isAlreadyDown;
                    isAllNotAlreadyDown = temp.isAlreadyDown;
                }
                else if (gridTemp.SelectedItems[i] is Models.Rule.RuleVerify)
                {
                    Models.Rule.RuleVerify temp = gridTemp.SelectedItems[i] as Models.Rule.RuleVerify;
                    isStop = temp.isStop;
                    isDown = temp.isNeedDown || temp.isAlreadyDown;
                    isAllNotAlreadyDown = temp.isAlreadyDown;
                }
                else if (gridTemp.SelectedItems[i] is Expression)
                {
                    Expression temp = gridTemp.SelectedItems[i] as Expression;
                    isStop = temp.isStop;
                    isDown = temp.isNeedDown || temp.isAlreadyDown;
                    isAllNotAlreadyDown = temp.isAlreadyDown;
                }
                // isAllStart stays true only while no row is stopped, and isAllStop only while
                // every row is stopped. isAllNotDown turns false at the first row that is sent
                // down or waiting to be sent down.
                isAllStart = isStop ? false : isAllStart;
                isAllStop = !isStop ? false : isAllStop;
                isAllNotDown = isDown ? false : isAllNotDown;
                // isAllNotAlreadyDown holds only the current row's isAlreadyDown, so
                // isAllNotNeedDown stays true only when every selected row has isAlreadyDown set.
                // Down is therefore enabled as soon as one row lacks it. Example: two rows with
                // isAlreadyDown true and false leave isAllNotNeedDown false and Down enabled.
                isAllNotNeedDown = !isAllNotAlreadyDown ? false : isAllNotNeedDown;
            }
            this.btnStopUse.IsEnabled = !isAllStop;
            this.btnStartUse.IsEnabled = !isAllStart;
            this.btnDown.IsEnabled = !isAllNotNeedDown;
            // Modify and Save As need exactly one selected row. Save As also needs a tree node
            // where copying is allowed (CanCatalogSaveAs), and outside the first data center a
            // method with expInvisible set cannot be copied.
            this.btnModify.IsEnabled = gridTemp.SelectedItems.Count == 1;
            bool isBtnSaveAsEnabled = this.CanCatalogSaveAs();
            this.btnSaveAs.IsEnabled = gridTemp.SelectedItems.Count == 1 && isBtnSaveAsEnabled;
            this.ChangeSaveBtnForInvisibleVerify(this.btnSaveAs.IsEnabled , gridTemp);
            this.ChangeModityButton(isAllStop, isAllNotDown, gridTemp);
            this.ChangeDeleteButton(isAllStart, isAllNotDown, gridTemp);
        }

        /// <summary>
        /// Runs only when Save As is already enabled, which means exactly one row is selected, so
        /// SelectedItems[0] is within range.
        /// </summary>
        private void ChangeSaveBtnForInvisibleVerify(Boolean isBtnSaveAsEnable, RadGridView gridTemp)
        {
            if (isBtnSaveAsEnable && !SystemContextProxy.Instance.IsFirstDataCenter)
            {
                if (gridTemp.SelectedItems[0] is Models.Rule.RuleVerify)
                {
                    Models.Rule.RuleVerify temp = gridTemp.SelectedItems[0] as Models.Rule.RuleVerify;
                    if (temp.expInvisible)
                    {
                        this.btnSaveAs.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Delete needs at least one selected row, with none stopped (isAllStart), none sent down
        /// or waiting (isAllNotDown) and none referenced (GetRefState). The expression grid also
        /// needs exactly one selected row. So two running, unsent, unreferenced expressions leave
        /// Delete disabled, while two such methods enable it.
        /// </summary>
        private void ChangeDeleteButton(bool isAllStart, bool isAllNotDown, RadGridView gridTemp)
        {
            this.btnDelete.IsEnabled = false;
            if (gridTemp.SelectedItems.Count == 0)
            {
                return;
            }
            else
            {
                bool isRef = this.GetRefState(gridTemp);
                bool isExp = gridTemp == this.gridExpression;
                // The double negation reduces to isAllStart && isAllNotDown && !isRef.
                if (!(!(isAllStart && isAllNotDown != false) || isRef))
                {
                    if (!isExp)
                    {
                        this.btnDelete.IsEnabled = true;
                    }
                    else
                    {
                        if (gridTemp.SelectedItems.Count == 1)
                        {
                            this.btnDelete.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches the Modify button's label between ' 修 改 ' (modify) and ' 查 看 ' (view). In the
        /// first data center, an all-stopped selection is view-only, and so are sent-down methods
        /// and expressions, judged by the first selected row, while sent-down rules stay editable.
        /// </summary>
        private void ChangeModityButton(bool isAllStop, bool isAllNotDown, RadGridView gridTemp)
        {
            if (SystemContextProxy.Instance.IsFirstDataCenter)
            {
                this.btnModify_TextBlock.Text = " 修 改 ";
                if (isAllStop)
                {
                    this.btnModify_TextBlock.Text = " 查 看 ";
                }
                else if (!isAllNotDown)
                {
                    this.btnModify_TextBlock.Text = " 修 改 ";
                    if (!(gridTemp.SelectedItems[0] is Models.Rule.Rule))
                    {
                        this.btnModify_TextBlock.Text = " 查 看 ";
                    }
                }
            }
            else
            {
                // && binds tighter than ||. Outside the first data center a view-only label
                // follows when all rows are stopped, when any row is sent down, or when a row is
                // shared and the unit code is not 'MAIN'.
                if (isAllStop || !isAllNotDown || this.IsContainShare(gridTemp) && !"MAIN".Equals(AppServices.Instance.SystemContext.GetUnitCode()))
                {
                    this.btnModify_TextBlock.Text = " 查 看 ";
                }
                else
                {
                    this.btnModify_TextBlock.Text = " 修 改 ";
                }
            }
        }

        /// <summary>
        /// Save As is refused when the selected tree node is the root (no data) or a category whose
        /// first child is another category. Rule and method nodes, and categories that hold rules
        /// or nothing, allow it.
        /// </summary>
        private bool CanCatalogSaveAs()
        {
            bool canSaveAs = true;
            TreeNodeInfo treeInfo = this.tvAudit.SelectedItem as TreeNodeInfo;
            //另存对象是稽核类型
            if (treeInfo.nodeData is RuleCatalog)
            {
                if (treeInfo.childNodeList.list.Count > 0)
                {
                    if (treeInfo.childNodeList.list[0].nodeData is RuleCatalog)
                    {
                        canSaveAs = false;
                    }
                }
            }
            else if (treeInfo.nodeData == null)
            {
                canSaveAs = false;
            }
            return canSaveAs;
        }

        /// <summary>
        /// Stops at the first selected row found to be referenced, which blocks deletion. A rule is
        /// checked through all its methods, and a method or an expression through its verifyId. A
        /// false result from CanDeleteRuleVerify counts as referenced.
        /// </summary>
        private bool GetRefState(RadGridView gridTemp)
        {
            bool state = false;

            for (int i = 0; i < gridTemp.SelectedItems.Count; i++)
            {
                if (gridTemp.SelectedItems[i] is Models.Rule.Rule)
                {
                    Models.Rule.Rule temp = gridTemp.SelectedItems[i] as Models.Rule.Rule;
                    state = this.GetRuleRefState(temp);
                }
                else if (gridTemp.SelectedItems[i] is Models.Rule.RuleVerify)
                {
                    Models.Rule.RuleVerify temp = gridTemp.SelectedItems[i] as Models.Rule.RuleVerify;
                    state = !(this.ruleController.CanDeleteRuleVerify(temp.verifyId));
                }
                else if (gridTemp.SelectedItems[i] is Expression)
                {
                    Expression temp = gridTemp.SelectedItems[i] as Expression;
                    state = !(this.ruleController.CanDeleteRuleVerify(temp.verifyId));
                }
                if (state)
                {
                    break;
                }
            }
            return state;
        }

        /// <summary>
        /// A rule counts as referenced if any one of its methods cannot be deleted, and a rule with
        /// no methods never does. The check uses the ruleVerifyList that GridRule_RowLoaded stored
        /// on the rule.
        /// </summary>
        private bool GetRuleRefState(Models.Rule.Rule rule)
        {
            for (int i = 0; i < rule.ruleVerifyList.list.Count; i++)
            {
                if (!(this.ruleController.CanDeleteRuleVerify(rule.ruleVerifyList.list[i].verifyId)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the tree items in order until it finds a rule, then selects the category above it.
        /// A node with children is expanded, and the walk resumes from its NextItem in a later
        /// dispatcher pass, after the tree has had a chance to create child containers. Childless
        /// nodes are passed over at once.
        /// </summary>
        private void LocateFirstNodeWithChildRules(RadTreeViewItem currentNode)
        {
            RadTreeViewItem tempNode = currentNode;
            while (tempNode != null)
            {
                if (((TreeNodeInfo)tempNode.Item).nodeData is Models.Rule.Rule)
                {
                    // The rule's parent item, its category, is scrolled into view at once; it is
                    // selected and focused only after a 500 ms delay.
                    tempNode.ParentItem.BringIntoView();
                    AsyncHelper.SleepThenDo(500, delegate(object o, EventArgs args)
                    {
                        tempNode.ParentItem.IsSelected = true;
                        tempNode.ParentItem.Focus();
                    });
                    return;
                }

                if (tempNode.HasItems)
                {
                    tempNode.IsExpanded = true;
                    this.Dispatcher.BeginInvoke(delegate
                    {
                        this.LocateFirstNodeWithChildRules(tempNode.NextItem);
                    });
                    return;
                }

                tempNode = tempNode.NextItem;
            }
        }

        /// <summary>
        /// Expands every non-rule node and collapses any expanded rule node. After each change it
        /// moves on to NextItem in a new dispatcher pass so the tree can update first. The tree
        /// ends up open down to the rules, with their methods hidden.
        /// </summary>
        private void ExpandToRule(RadTreeViewItem currentNode)
        {
            RadTreeViewItem tempNode = currentNode;
            while (tempNode != null)
            {
                if (((TreeNodeInfo)tempNode.Item).nodeData is Models.Rule.Rule)
                {
                    if (tempNode.IsExpanded)
                    {
                        tempNode.IsExpanded = false;
                        this.Dispatcher.BeginInvoke(
                            delegate
                            {
                                this.ExpandToRule(tempNode.NextItem);
                            });
                        return;
                    }
                }
                else
                {
                    tempNode.IsExpanded = true;
                    this.Dispatcher.BeginInvoke(
                        delegate
                        {
                            this.ExpandToRule(tempNode.NextItem);
                        });
                    return;
                }

                tempNode = tempNode.NextItem;
            }
        }
        /// <summary>
        /// After the category dialog closes with OK, the tree data is reloaded and DataContext is
        /// reset in the same pass, unlike RefreshMain. TvAudit_Loaded then selects the first
        /// category with rules.
        /// </summary>
        private void TypeManageWindow_Closed(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                this.DataContext = null;
                this.ruleController.LoadBusinessObject(null);
                this.DataContext = ViewModel;
                TvAudit_Loaded(null, null);
            }
        }

        /// <summary>
        /// The data center chosen in the dialog arrives through the window's Tag. One without an
        /// application server address (null, empty or blank) stops here with a prompt. Otherwise it
        /// is stored on the shared view model before the rule picker opens with the rule
        /// controller.
        /// </summary>
        private void RefSecondDataCenter_Closed(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                DataCenter dataCenter = (sender as RadWindow).Tag as DataCenter;
                if (dataCenter.appServer == null || dataCenter.appServer.Trim().Equals(string.Empty))
                {
                    Dialogs.Prompt(dataCenter.dataCenterName + " 应用服务地址为空");
                    return;
                }
                ruleController.ViewModel.CurDataCenter = dataCenter;
                SecondDataCenterRuleView view = new SecondDataCenterRuleView();
                view.ShowDialog(new EventHandler<WindowClosedEventArgs>(this.RefSecondRule_Close), this.ruleController);
            }
        }

        /// <summary>
        /// Copies the rules picked from the other data center into the current category. Their
        /// methods are made visible again, SaveRefRule saves them under CurrentTreeNodeCatalog, and
        /// each saved rule is added to the rule list and to the current tree node, with a child
        /// node per method. Nothing happens on cancel or when the picked list is null or empty.
        /// </summary>
        private void RefSecondRule_Close(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                IBusinessDataSetObject<Models.Rule.Rule> tmpRuleList = ruleController.ViewModel.CurDataCenterRuleList;
                if (tmpRuleList != null && tmpRuleList.list.Count > 0)
                {
                    this.RefreshVerifyOfExpInvisible(tmpRuleList);
                    // Only the rules returned by SaveRefRule are added to the list and the tree,
                    // not the picked ones.
                    IBusinessDataSetObject<Models.Rule.Rule> saveResultList = ruleController.SaveRefRule(ViewModel.CurrentTreeNodeCatalog, tmpRuleList);
                    foreach (Models.Rule.Rule rule in saveResultList.list)
                    {
                        ViewModel.RuleList.list.Add(rule);
                        TreeNodeInfo ruleNode = TreeHelper.MakeTreeNodeInfo(rule);
                        ViewModel.CurrentTreeNodeInfo.childNodeList.list.Add(ruleNode);
                        foreach (RuleVerify ruleVerify in rule.ruleVerifyList.list)
                        {
                            ruleNode.childNodeList.list.Add(TreeHelper.MakeTreeNodeInfo(ruleVerify));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears expInvisible on every method of the picked rules before saving, so the saved
        /// copies do not carry the flag.
        /// </summary>
        private void RefreshVerifyOfExpInvisible(IBusinessDataSetObject<Models.Rule.Rule> tmpRuleList)
        {
            foreach (Models.Rule.Rule rule in tmpRuleList.list)
            {
                foreach (RuleVerify verify in rule.ruleVerifyList.list)
                {
                    if (verify.expInvisible)
                    {
                        verify.expInvisible = false;
                    }
                }
            }
        }
        /// <summary>
        /// On OK, the stop date from the StopView window's Tag is applied to each selected rule
        /// that is still running, and the rule is disabled through the controller. Rules already
        /// stopped keep their date. Buttons, grid and tree icons are refreshed afterwards.
        /// </summary>
        private void StopView_Closed(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                for (int i = 0; i < this.gridRule.SelectedItems.Count; i++)
                {
                    Models.Rule.Rule temp = this.gridRule.SelectedItems[i] as Models.Rule.Rule;
                    if (temp.isStop == false)
                    {
                        // Convert.ToDateTime turns the Tag into the stop date; a null Tag would
                        // give DateTime.MinValue.
                        temp.stopDate = Convert.ToDateTime((sender as RadWindow).Tag);
                        this.ruleController.DisableRule(temp);
                    }
                }
                this.SetButtonState(this.gridRule);
                this.gridRule.Rebind();
                this.UpdateRuleTreeState();
            }
        }

        /// <summary>
        /// Refreshes tree icons after rules change state. For each selected rule, the child of the
        /// current tree node with the same ruleId gets the rule object and an imageSource
        /// notification. UpdateVerifyTreeState then runs with that rule's methods for every child
        /// node and updates only the method nodes whose verifyId matches.
        /// </summary>
        private void UpdateRuleTreeState()
        {
            for (int i = 0; i < this.gridRule.SelectedItems.Count; i++)
            {
                Models.Rule.Rule rule = this.gridRule.SelectedItems[i] as Models.Rule.Rule;
                foreach (TreeNodeInfo temp in this.ViewModel.CurrentTreeNodeInfo.childNodeList.list)
                {
                    if (temp.nodeData is Models.Rule.Rule)
                    {
                        string ruleId = (temp.nodeData as Models.Rule.Rule).ruleId;
                        if (rule.ruleId.Equals(ruleId))
                        {
                            temp.nodeData = rule;
                            BusinessObjectVisitor.Eventer.afterSetValue(temp, "imageSource", null);
                        }
                    }
                    this.UpdateVerifyTreeState(temp, rule.ruleVerifyList);
                }
            }
        }

        /// <summary>
        /// For each selected method, the child of the current tree node (a rule) with the same
        /// verifyId receives the method object and an icon notification. The current node's own
        /// icon is notified too, once for each child visited.
        /// </summary>
        private void UpdateVerifyTreeState()
        {
            for (int i = 0; i < this.gridRuleVerify.SelectedItems.Count; i++)
            {
                RuleVerify verify = this.gridRuleVerify.SelectedItems[i] as RuleVerify;
                foreach (TreeNodeInfo temp in this.ViewModel.CurrentTreeNodeInfo.childNodeList.list)
                {
                    if (temp.nodeData is RuleVerify)
                    {
                        string verifyId = (temp.nodeData as RuleVerify).verifyId;
                        if (verify.verifyId.Equals(verifyId))
                        {
                            temp.nodeData = verify;
                            BusinessObjectVisitor.Eventer.afterSetValue(temp, "imageSource", null);
                        }
                    }
                    BusinessObjectVisitor.Eventer.afterSetValue(this.ViewModel.CurrentTreeNodeInfo, "imageSource", null);

                }
            }
        }

        /// <summary>
        /// Replaces the data of each method node under ruleNode whose verifyId matches one in
        /// verifyList, and notifies its icon. Nodes with no match, and nodes that are not methods,
        /// are left as they are.
        /// </summary>
        private void UpdateVerifyTreeState(TreeNodeInfo ruleNode, BusinessDataSetObject<RuleVerify> verifyList)
        {
            for (int i = 0; i < verifyList.list.Count; i++)
            {
                foreach (TreeNodeInfo temp in ruleNode.childNodeList.list)
                {
                    if (temp.nodeData is RuleVerify)
                    {
                        string verifyId = (temp.nodeData as RuleVerify).verifyId;
                        if (verifyList.list[i].verifyId.Equals(verifyId))
                        {
                            temp.nodeData = verifyList.list[i];
                            BusinessObjectVisitor.Eventer.afterSetValue(temp, "imageSource", null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the batch send-down dialog at 480 by 560. On OK the tree data is reloaded,
        /// DataContext is reset in a later dispatcher pass and, in the pass after that, the first
        /// category with rules is located again.
        /// </summary>
        private void BtnBatchDown_Click(object sender, RoutedEventArgs e)
        {
            BatchDownView viewBatchDown = new BatchDownView();
            Dialogs.ShowModelDialog(viewBatchDown, "批量下发稽核体系",
                delegate(object obj, WindowClosedEventArgs args)
                {
                    if (viewBatchDown.IsClickOk)
                    {
                        // After a batch send-down, the data context is cleared and set again so the
                        // tree rebinds, then the first category with rules is located.
                        ruleController.LoadBusinessObject(null);
                        Dispatcher.BeginInvoke(delegate
                        {
                            this.DataContext = null;
                            this.DataContext = ViewModel;
                            this.Dispatcher.BeginInvoke(delegate
                            {
                                RadTreeViewItem currentTemp = this.tvAudit.ItemContainerGenerator.ContainerFromIndex(0) as RadTreeViewItem;
                                this.LocateFirstNodeWithChildRules(currentTemp);
                            });
                        });
                    }
                }, null, new Size(480, 560));
        }
        /// <summary>
        /// Same reload-and-locate sequence as batch send-down, run after the share dialog closes
        /// with OK.
        /// </summary>
        private void BtnShare_Click(object sender, RoutedEventArgs e)
        {
            ShareView viewShare = new ShareView();
            Dialogs.ShowModelDialog(viewShare, "共享稽核体系",
                delegate(object obj, WindowClosedEventArgs args)
                {
                    if (viewShare.IsClickOk)
                    {
                        ruleController.LoadBusinessObject(null);
                        Dispatcher.BeginInvoke(delegate
                        {
                            this.DataContext = null;
                            this.DataContext = ViewModel;
                            this.Dispatcher.BeginInvoke(delegate
                            {
                                RadTreeViewItem currentTemp = this.tvAudit.ItemContainerGenerator.ContainerFromIndex(0) as RadTreeViewItem;
                                this.LocateFirstNodeWithChildRules(currentTemp);
                            });
                        });
                    }
                }, null, new Size(480, 560));
        }
    }
}
