/*
 * Drives the expression editor for audit-rule verifies: it loads lists through service proxies and
 * opens modal dialogs to add, modify, view or copy an expression, choosing the dialog from the
 * verify's expType. When the selected tree node holds a RuleVerify (the main form), a confirmed
 * dialog saves through ruleService at once. Otherwise only object states on CurrentEditRuleVerify
 * and its expression list change, for a later save. Most methods read ViewModel, which must be set
 * first; tmpState and modifyExpClose carry values from a modify call to its close handler. Formula
 * edits use CurrentExpressionItemList, rebuilt from the formula by genExpItemListByExpFormula and
 * written back by ApplyFormulaChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Common.Dialog;
using Telerik.Windows.Controls;
using PrileVex.AM.Rule.View;
using PrileVex.AM.Rule.View.Interface;
using System.Windows;
using PrileVex.AM.Rule.Helper;
using PrileVex.AM.Common.Guid;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.Models.Misc;
using PrileVex.Portal.Services.AppServices;
using PrileVex.AM.Common.Dictionary;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.External;
using PrileVex.AM.Reference.View;
using PrileVex.AM.Reference;
using PrileVex.AM.Common.BusinessObjectUtil;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.Collection.Generic;

namespace PrileVex.AM.Rule.Controller
{
    /// <summary>
    /// 表达式编辑控制器
    /// </summary>
    public class ExpController : ControlBase, IExpController
    {
        #region 私有属性

        /// <summary>
        /// Main service proxy for this controller. It loads the rule tree, expression lists and
        /// single expressions, saves and deletes them, and checks formulas, names, references and
        /// apply dates.
        /// </summary>
        private IRuleService ruleService;

        /// <summary>
        /// Used here only by GetConditonName to resolve a query scheme id to its condition name.
        /// </summary>
        private IQuerySchemeSetService querySchemeSetService;

        /// <summary>
        /// Supplies the query expressions behind list-check expressions (by expression id for
        /// save-as, by query expression id for view and modify) and their full names.
        /// </summary>
        private IQueryExpService queryExpService;

        /// <summary>
        /// Callback of the most recently opened file/query or list-check modify dialog.
        /// OnExpModifyViewClose and OnExpListCheckModifyViewClose call it with null after a
        /// confirmed save. A later modify call overwrites it.
        /// </summary>
        private OnComplete modifyExpClose;

        /// <summary>
        /// Supplies the company list that becomes validCompanyList on every newly created
        /// expression.
        /// </summary>
        private IMiscService miscService;

        /// <summary>
        /// Written by ModifyFileQueryExpression when a dialog opens and read by
        /// UpdateFileQueryExpression when it closes. The value therefore has to survive the whole
        /// modal session.
        /// </summary>
        private int tmpState;

        // 视图模型
        private IRuleViewModel viewModel;

        #endregion 私有属性

        #region 构造方法

        /// <summary>
        /// Creates concrete service proxies directly. ViewModel is not assigned here, so the owner
        /// must set it before calling any method that reads it; SeeExpression is the exception
        /// because it creates its own.
        /// </summary>
        public ExpController()
		{
            ruleService = new RuleService();
            querySchemeSetService = new QuerySchemeSetService();
            queryExpService = new QueryExpService();
            miscService = new MiscService();
		}

        #endregion 构造方法

        #region IExpController 成员

        /// <summary>
        /// 视图模型
        /// </summary>
        public IRuleViewModel ViewModel
        {
            get
            {
                return viewModel;
            }
            set
            {
                viewModel = value;
            }
        }

        /// <summary>
        /// LoadBusinessObject
        /// </summary>
        public override void LoadBusinessObject(OnComplete onComplete)
        {
            // Replaces the whole tree bound to the view with the full rule-verify tree, fetched
            // synchronously from ruleService.
            ViewModel.TreeNodeInfoList = ruleService.GetRuleVerifyFullTree();
        }

        /// <summary>
        /// SaveBusinessObject
        /// 因mvc需要暂设空方法
        /// </summary>
        public override void SaveBusinessObject()
        {

        }

        /// <summary>
        /// GetExpressionList
        /// </summary>
        /// <param name="ruleVerify"></param>
        /// <returns></returns>
        public BusinessDataSetObject<Expression> GetExpressionList(RuleVerify ruleVerify)
        {
            // When the current data center is not the first one and the verify hides its
            // expressions, an empty list is built instead of querying. Its item class and column
            // metadata are still set, so a grid bound to it gets its columns. In every other case
            // the service list is cast to the concrete set type.
            if(!SystemContextProxy.Instance.IsFirstDataCenter && ruleVerify.expInvisible ) {
                BusinessDataSetObject<Expression> list = new BusinessDataSetObject<Expression>();
                // The same item-class string is assigned in deleteExp and LoadExpressionList, so
                // all three produce lists with a matching listItemClass.
                list.listItemClass = "prilevex.ba.am.bo.rule.Expression";
                list.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(Expression));

                return list;
            }
            else {
                return (BusinessDataSetObject<Expression>)ruleService.GetExpressionList(ruleVerify.verifyId, true);
            }
        }

        /// <summary>
        /// CheckExpApplyDateByAllCompany
        /// </summary>
        /// <param name="curExpList"></param>
        /// <param name="applyBeginDate"></param>
        /// <param name="onComplete"></param>
        public bool CheckExpApplyDateByAllCompany(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate, OnComplete onComplete)
        {
            // Returns true only when the service finds no expressions whose start date clashes
            // with applyBeginDate. With clashes it returns false at once: either after a prompt
            // about an expression that cannot be replaced, or while a confirm dialog is still
            // open. A confirmed replacement then runs inside the callback through deleteExp, which
            // reports through onComplete(true). Callers must therefore go on either on a true
            // result or in onComplete.
            bool isOween = false;

            var expList = ruleService.GetExpByApplyDate(curExpList, applyBeginDate);

            if (expList != null && expList.list.Count > 0)
            {
                foreach (var exp in expList.list)
                {
                    //新增状态允许
                    if (exp.bod.state == BusinessObjectState.NEW_STATE)
                    {
                        continue;
                    }

                    // This pre-check runs before asking the user. The first persisted expression
                    // the service refuses to delete stops everything, and the prompt names its
                    // content. NEW_STATE entries are skipped because they were never saved.
                    if (!ruleService.CanDeleteExp(exp))
                    {
                        Dialogs.Prompt("该适用范围下已经存在启用时间大于等于["+ applyBeginDate + "]的表达式且不能被替换！" + exp.expContent);
                        return false;
                    }
                }

                // The message names at most three of the clashing expressions, by content; see
                // GetAlertMsg.
                var str = GetAlertMsg(expList);

                Dialogs.Confirm("该适用范围下已经存在启用时间大于等于[" + applyBeginDate + "]的表达式" + str + "，是否替换原表达式？", (s, arg) =>
                {
                    // DialogResult is nullable; null and false both count as a refusal, and
                    // nothing is marked or removed in that case.
                    if (arg.DialogResult != null && arg.DialogResult.Value)
                    {
                        foreach (var exp in expList.list)
                        {
                            //新增状态允许替换
                            if (exp.bod.state == BusinessObjectState.NEW_STATE)
                            {
                                continue;
                            }

                            // The deletability check is repeated at confirm time. If any
                            // expression fails, the method returns before deleteExp, so onComplete
                            // is not called.
                            if (!ruleService.CanDeleteExp(exp))
                            {
                                Dialogs.Prompt("不能删除或修改,表达式可能被引用或下发!");
                                return;
                            }

                            // The deletion mark travels with the expressions into deleteExp,
                            // either straight to SaveExpressionList or onto the verify's
                            // deleteExpList.
                            exp.bod.state = BusinessObjectState.DELETE_STATE;
                        }
                        deleteExp(curExpList, expList, onComplete);
                    }
                });
            }
            else
            {
                return true;
            }
            // Reached only after the confirm dialog was shown. isOween is never changed, so the
            // result is false and the real outcome arrives through onComplete.
            return isOween;
        }


        /// <summary>
        /// deleteExp
        /// </summary>
        /// <param name="curExpList"></param>
        /// <param name="expList"></param>
        /// <param name="onComplete"></param>
        public void deleteExp(IBusinessDataSetObject<Expression> curExpList, IBusinessDataSetObject<Expression> expList, OnComplete onComplete)
        {
            // In the main form the marked list is saved through the service at once. In the rule
            // editor the same list object is stored on CurrentEditRuleVerify.deleteExpList for the
            // verify's own save. The loop below then edits that stored object.
            expList.listItemClass = "prilevex.ba.am.bo.rule.Expression";
            if (IsEditInMainForm())
            {
                //从当前列表中将表达式删除
                ruleService.SaveExpressionList(expList);
            }
            else
            {
                RuleVerify ruleVerify = ViewModel.CurrentEditRuleVerify;
                ruleVerify.deleteExpList = (BusinessDataSetObject<Expression>)expList;
            }

            //删除已经生成的表达式
            for (var i = expList.list.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards because NEW_STATE entries are removed from expList
                // while it runs. Example: expList [A(new), B]: i=1 removes B from curExpList; i=0
                // removes A from both lists. Only [B] is left for deletion.
                Expression exp = expList.list[i];

                curExpList.list.RemoveAt((curExpList.list.IndexOf(exp)));   //避免重名

                //过滤新增状态
                if (exp.bod.state == BusinessObjectState.NEW_STATE)
                {
                    // An expression that was never saved is dropped from the deletion list. In the
                    // rule-editor case deleteExpList is the same object, so it then holds only
                    // persisted expressions.
                    expList.list.RemoveAt(expList.list.IndexOf(exp));
                }
            }

            // onComplete is optional; a non-null one is always called with true once removal has
            // finished.
            if (onComplete != null)
            {
                onComplete(true);
            }
        }

        /// <summary>
        /// Joins the expContent of the first three expressions with '、' and cuts the trailing
        /// separator. Example: A, B, C, D gives "A、B、C". The list must hold at least one item;
        /// CheckExpApplyDateByAllCompany calls this only after checking Count &gt; 0.
        /// </summary>
        public string GetAlertMsg(IBusinessDataSetObject<Expression> expList)
        {
            IObjectList<Expression> list = expList.list;
            int i = 0;
            string msg = string.Empty;
            foreach (var exp in list)
            {
                msg = msg + exp.expContent + "、";
                i++;
                if (i >= 3)
                {
                    break;
                }
            }
            return msg.Substring(0, msg.Length - 1);
        }
        /// <summary>
        /// CheckExpApplyDateByCompany
        /// </summary>
        /// <param name="curExpList"></param>
        /// <param name="applyBeginDate"></param>
        /// <param name="companyList"></param>
        public bool CheckExpApplyDateByCompany(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate, IBusinessDataSetObject<Company> companyList)
        {
            // Asks the service for expressions whose company list overlaps the given companies
            // from applyBeginDate on. Any hit prompts with up to three formulas (formula, not
            // expContent, unlike GetAlertMsg) and returns false; no hit returns true. Nothing is
            // changed either way.
            bool retVal = false;
            var expList = ruleService.GetExpByApplyCompanyList(curExpList, applyBeginDate, companyList);

            if (expList != null && expList.list.Count > 0)
            {
                IObjectList<Expression> list = expList.list;
                int i = 0;
                string msg = string.Empty;
                foreach (var exp in list)
                {
                    msg = msg + exp.formula + "、";
                    i++;
                    if (i >= 3)
                    {
                        break;
                    }
                }

                Dialogs.Prompt("该表达式的适用范围与表达式" + msg.Substring(0, msg.Length - 1) + "的适用范围重叠，请重新设置!");

                retVal = false;
            }
            else
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// CheckExpApplyRangeByRangeId
        /// </summary>
        /// <param name="curExpList"></param>
        /// <param name="applyBeginDate"></param>
        /// <param name="rangeId"></param>
        public bool CheckExpApplyRangeByRangeId(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate, string rangeId)
        {
            bool retVal = false;
            // Same overlap check as CheckExpApplyDateByCompany, but keyed by an apply-range id
            // instead of a company list. It prompts with up to three formulas and returns false on
            // overlap, or returns true otherwise.
            var expList = ruleService.GetExpByApplyRange(curExpList, applyBeginDate, rangeId);

            if (expList != null && expList.list.Count > 0)
            {
                IObjectList<Expression> list = expList.list;
                int i = 0;
                string msg = string.Empty;
                foreach (var exp in list)
                {
                    msg = msg + exp.formula + "、";
                    i++;
                    if (i >= 3)
                    {
                        break;
                    }
                }

                Dialogs.Prompt("该表达式的适用范围与表达式" + msg.Substring(0, msg.Length - 1) + "的适用范围重叠，请重新设置!");
               
                retVal = false;
            }
            else
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// LoadExpressionList
        /// </summary>
        /// <param name="ruleVerify"></param>
        public void LoadExpressionList(RuleVerify ruleVerify)
        {
            // Same visibility rule as GetExpressionList, but the result is stored in
            // ViewModel.ExpressionList. The service result is assigned without a cast here.
            if (!SystemContextProxy.Instance.IsFirstDataCenter && ruleVerify.expInvisible )
            {
                // 非一级数据中心不允许查看表达式
                ViewModel.ExpressionList = new BusinessDataSetObject<Expression>();
                ViewModel.ExpressionList.listItemClass = "prilevex.ba.am.bo.rule.Expression";
                ViewModel.ExpressionList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(Expression));
            }
            else
            {
                ViewModel.ExpressionList = ruleService.GetExpressionList(ruleVerify.verifyId, true);
            }
        }

        /// <summary>
        /// AddExpression
        /// </summary>
        /// <param name="ruleVerify"></param>
        public void AddExpression(RuleVerify ruleVerify)
        {
            // The check returns false, after its own prompt, when the verify belongs to another
            // unit, so nothing is created for it. After that the verify's expType picks one of
            // three editors; expType 0 only prompts, and any other value does nothing.
            if (!IsShareRuleVerify(ruleVerify))
            {
                return;
            }
            if (ruleVerify.expType == RuleUtil.RULE_TYPE_FILE || ruleVerify.expType == RuleUtil.RULE_TYPE_QUERY || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_REPORT || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_GENLEDGER || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_LEAFLEDGER)
            {
                // File and query types: AddFileQueryExpression fills CurrentEditExpression before
                // the view is built. OnExpViewClose then saves through SaveOrUpdateExpression on
                // OK, or cancels.
                AddFileQueryExpression(ruleVerify);
                ExpFileEditView expFileEditView = new ExpFileEditView(this);
                Size windowSize = new Size(400, 500);
                Dialogs.ShowModelDialog(expFileEditView, "新增表达式", OnExpViewClose, null, windowSize);
            }
            else if (ruleVerify.expType == RuleUtil.RULE_TYPE_ANALYSE || ruleVerify.expType == RuleUtil.RULE_TYPE_CALC)
            {
                // Analyse and calc types set the same defaults as AddFileQueryExpression, inline.
                // The editor opened by ShowNewExpressionEditor saves or cancels on close.
                Expression expression = Expression.GetNewInstance();
                expression.verifyName = ruleVerify.verifyName;
                expression.verifyId = ruleVerify.verifyId;
                expression.expId = GuidMaker.NewGuid();
                expression.applyBeginDate = DateTime.Today;
                expression.isAlreadyDown = false;
                expression.isNeedDown = false;
                expression.isStop = false;
                expression.isApplyAllComp = true;
                expression.compId = ruleVerify.compId;
                expression.dataCenter = ruleVerify.dataCenter;
                expression.xtdwId = ruleVerify.xtdwId;
                // The as-cast yields null when the service returns another implementation, leaving
                // validCompanyList empty rather than throwing.
                expression.validCompanyList = miscService.GetCompanyListByCompanyCode() as BusinessDataSetObject<Company>; 
                expression.bod.state = BusinessObjectState.NEW_STATE;
                ViewModel.CurrentEditExpression = expression;

                ShowNewExpressionEditor();
            }
            else if (ruleVerify.expType == RuleUtil.RULE_TYPE_LIST)
            {
                // The list type also starts a fresh QueryExp. Its listCheckQueryExp is exposed as
                // CurListCheckQueryExp for the dialog to edit; the id linking the two is only
                // assigned when OnExpListCheckViewClose confirms.
                AddFileQueryExpression(ruleVerify);

                ViewModel.queryExp = new QueryExp();
                ViewModel.CurListCheckQueryExp = ViewModel.queryExp.listCheckQueryExp;

                ExpListCheckEditView expView = new ExpListCheckEditView(this);
                Size setSize = new Size(450, 500);
                Dialogs.ShowModelDialog(expView, "新增表达式", OnExpListCheckViewClose, null, setSize);
            }
            else if (ruleVerify.expType == 0)
            {
                Dialogs.Prompt("表达式所属稽核方法未设置结果类型，请设置结果类型后再新增表达式。");
            }
        
        }

        /// <summary>
        /// AddFileQueryExpression
        /// </summary>
        /// <param name="ruleVerify"></param>
        public void AddFileQueryExpression(RuleVerify ruleVerify)
        {
            // Builds a new expression for the verify and sets CurrentEditExpression to it: new id,
            // start date today, not sent down, not stopped, applies to all companies, unit and
            // data center copied from the verify, NEW_STATE. It opens no dialog; callers do that.
            Expression expression = Expression.GetNewInstance();
            expression.verifyName = ruleVerify.verifyName;
            expression.verifyId = ruleVerify.verifyId;
            expression.expId = GuidMaker.NewGuid();
            expression.applyBeginDate = DateTime.Today;
            expression.isAlreadyDown = false;
            expression.isNeedDown = false;
            expression.isStop = false;
            expression.isApplyAllComp = true;
            expression.compId = ruleVerify.compId;
            expression.dataCenter = ruleVerify.dataCenter;
            expression.xtdwId = ruleVerify.xtdwId;
            expression.validCompanyList = miscService.GetCompanyListByCompanyCode() as BusinessDataSetObject<Company>;   
            expression.bod.state = BusinessObjectState.NEW_STATE;
            ViewModel.CurrentEditExpression = expression;
        }

        /// <summary>
        /// ModifyFileQueryExpression
        /// </summary>
        /// <param name="expression"></param>
        public void ModifyFileQueryExpression(Expression expression)
        {
            // "Main form" means the selected tree node carries a RuleVerify. Otherwise the edit
            // happens inside the rule editor, on CurrentEditRuleVerify. Edit() is paired with the
            // MergeChangeLog or CancelUpdate calls made when the dialog closes.
            bool modifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is RuleVerify;
            ViewModel.CurrentEditExpression = expression;
            ViewModel.CurrentEditExpression.Edit();
            // tmpState keeps the state that UpdateFileQueryExpression restores on save. In the
            // rule editor it is the final state from StateManager. In both cases the expression
            // is held at UPDATE_STATE while the dialog is open.
            tmpState = 1;
            if (!modifyInMainForm)
            {
                // Points the tree-node verify at the verify being edited, so later reads such as
                // the expType lookup in CheckFormulaIsOk use it.
                ViewModel.CurrentTreeNodeRuleVerify = ViewModel.CurrentEditRuleVerify;
                tmpState = StateManager.GetFinalState(ViewModel.CurrentEditRuleVerify, ViewModel.CurrentEditExpression);
            }
            ViewModel.CurrentEditExpression.bod.state = BusinessObjectState.UPDATE_STATE;
        }

        /// <summary>
        /// UpdateFileQueryExpression
        /// </summary>
        public void UpdateFileQueryExpression()
        {
            // Main form: saves the expression through the service, merges its change log and
            // raises afterSetValue for "applyCompanyComment". Rule editor: nothing is saved; the
            // verify is flagged as changed and the expression and its audit gist get back the
            // state kept in tmpState.
            bool modifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is RuleVerify;
            if (modifyInMainForm)
            {
                ruleService.SaveExpression(ViewModel.CurrentEditExpression);
                ViewModel.CurrentEditExpression.MergeChangeLog();
                //调用应用范围事件
                BusinessObjectVisitor.Eventer.afterSetValue(ViewModel.CurrentEditExpression, "applyCompanyComment", null);
            }
            else
            {
                // A verify that is still NEW keeps that state; only an already persisted verify is
                // moved to UPDATE_STATE.
                if(ViewModel.CurrentEditRuleVerify.bod.state !=  BusinessObjectState.NEW_STATE )
                {
                    ViewModel.CurrentEditRuleVerify.bod.state = BusinessObjectState.UPDATE_STATE;
                }
                ViewModel.CurrentEditExpression.bod.state = tmpState;
                if (ViewModel.CurrentEditExpression.auditGistObj != null)
                {
                    ViewModel.CurrentEditExpression.auditGistObj.bod.state = tmpState;
                }
            }
        }

        /// <summary>
        /// ModifyExpression
        /// </summary>
        /// <param name="ruleVerify"></param>
        /// <param name="expression"></param>
        public void ModifyExpression(RuleVerify ruleVerify, Expression expression, OnComplete onComplete)
        {
            // Expressions that are sent down, marked to be sent, stopped, or owned by another unit
            // (IsShareExp) open read-only in See mode. All others open in Manager mode. The
            // callback is passed on.
            if (expression.isAlreadyDown ||
                    expression.isNeedDown ||
                    expression.isStop ||
                    IsShareExp(expression))
            {
                ModifyExpression(ruleVerify, expression, ExpEditorView.ExpEditorViewWindowType.See, onComplete);
            }
            else
            {
                ModifyExpression(ruleVerify, expression, ExpEditorView.ExpEditorViewWindowType.Manager, onComplete);
            }
        }

        /// <summary>
        /// ModifyExpression
        /// </summary>
        /// <param name="ruleVerify"></param>
        /// <param name="expression"></param>
        public void ModifyExpression(RuleVerify ruleVerify, Expression expression)
        {
            // Same mode choice as the overload above, but without a completion callback.
            if (expression.isAlreadyDown ||
                    expression.isNeedDown ||
                    expression.isStop ||
                    IsShareExp(expression))
            {
                ModifyExpression(ruleVerify, expression, ExpEditorView.ExpEditorViewWindowType.See, null);
            }
            else
            {
                ModifyExpression(ruleVerify, expression, ExpEditorView.ExpEditorViewWindowType.Manager, null);
            }
        }
        /// <summary>
        /// Lets the caller pick the window type directly; no completion callback.
        /// </summary>
        public void ModifyExpression(RuleVerify ruleVerify, Expression expression, ExpEditorView.ExpEditorViewWindowType windowType)
        {
            ModifyExpression(ruleVerify, expression, windowType, null);
        }
        /// <summary>
        /// ModifyExpression
        /// </summary>
        /// <param name="ruleVerify"></param>
        /// <param name="expression"></param>
        public void ModifyExpression(RuleVerify ruleVerify, Expression expression, ExpEditorView.ExpEditorViewWindowType windowType, OnComplete onComplete)
        {
            // Every overload ends here. A null expression only prompts. CurrentEditRuleVerify is
            // set to ruleVerify in both the main form and the rule editor, and the caption
            // switches to "view" for See mode.
            if (expression == null)
            {
                Dialogs.Prompt("请选择表达式。");
                return;
            }
            expression.verifyName = ruleVerify.verifyName;
            ViewModel.CurrentEditRuleVerify = ruleVerify;

            string windowCaption = "修改表达式";
            if (windowType == ExpEditorView.ExpEditorViewWindowType.See)
            {
                windowCaption = "查看表达式";
            }

            if (ruleVerify.expType == RuleUtil.RULE_TYPE_ANALYSE || ruleVerify.expType == RuleUtil.RULE_TYPE_CALC)
            {
                ModifyBoolExp(ruleVerify, expression, windowType, windowCaption, onComplete);
            }
            else if (ruleVerify.expType == RuleUtil.RULE_TYPE_FILE || ruleVerify.expType == RuleUtil.RULE_TYPE_QUERY || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_REPORT || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_GENLEDGER || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_LEAFLEDGER)
            {
                // ModifyFileQueryExpression prepares CurrentEditExpression and tmpState before the
                // view is built. The callback is stored in modifyExpClose because
                // OnExpModifyViewClose has no other way to reach it.
                ModifyFileQueryExpression(expression);
                ExpFileEditView expFileEditView = new ExpFileEditView(this);
                expFileEditView.WindowType = windowType;
                modifyExpClose = onComplete;
                Size windowSize = new Size(400, 500);
                Dialogs.ShowModelDialog(expFileEditView, windowCaption, OnExpModifyViewClose, null, windowSize);
            }
            else if (ruleVerify.expType == RuleUtil.RULE_TYPE_LIST)
            {
                ModifyListCheckExp(expression, windowCaption, windowType, onComplete);

            }
        }

        /// <summary>
        /// CanDeleteExp
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool CanDeleteExp(Expression exp)
        {
            // Checks run in order and only the first failure is shown. Sent-down expressions are
            // refused first, with a message that depends on whether this is the first data center.
            // The service reference check comes next, then the share flag. Returns true when all
            // pass.
            bool retVal = true;

            if (exp.isNeedDown || exp.isAlreadyDown)
            {
                if (SystemContextProxy.Instance.IsFirstDataCenter)
                {
                    Dialogs.Prompt("标为下发或已下发的表达式不可删除。");
                }
                else
                {
                    Dialogs.Prompt("上级下发的表达式不可删除。");
                }
                retVal = false;
            }
            else
            {
                if (!ruleService.CanDeleteExp(exp))
                {
                    Dialogs.Prompt("所属稽核方法被引用，不可删除。");
                    retVal = false;
                }
                else if (exp.isShare)
                {
                    Dialogs.Prompt("所选表达式已共享，无法删除。");
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// DeleteExpression
        /// </summary>
        /// <param name="expression"></param>
        public void DeleteExpression(Expression expression)
        {
            // Deletes without asking. Main form: the service deletes the expression and it leaves
            // ExpressionList. Rule editor: it is only removed from the verify's in-memory list and
            // the verify is flagged as changed. In both cases CurrentEditExpression is cleared
            // afterwards.
            bool modifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is RuleVerify;
            expression.bod.state = BusinessObjectState.DELETE_STATE;
            if (modifyInMainForm)
            {
                ruleService.DeleteExpression(expression);
                ViewModel.ExpressionList.list.RemoveAt(ViewModel.ExpressionList.list.IndexOf(expression));
            }
            else
            {
                if(ViewModel.CurrentEditRuleVerify.bod.state !=  BusinessObjectState.NEW_STATE )
                {
                    ViewModel.CurrentEditRuleVerify.bod.state = BusinessObjectState.UPDATE_STATE;
                }
                ViewModel.CurrentEditRuleVerify.expressionList.list.RemoveAt(ViewModel.CurrentEditRuleVerify.expressionList.list.IndexOf(expression));
            }
            ViewModel.CurrentEditExpression = null;
        }

        /// <summary>
        /// SaveAsExpression
        /// </summary>
        /// <param name="ruleVerify"></param>
        /// <param name="expression"></param>
        public void SaveAsExpression(RuleVerify ruleVerify, Expression expression)
        {
            //新表达式复制状态可能沿用上一个状态，需重置
            if (!IsShareRuleVerify(ruleVerify))
            {
                return;
            }
            // Copies the expression into the target verify, refusing verifies owned by another
            // unit. Outside the first data center, a copy of a sent-down expression loses its
            // verify link. The copy gets a new id, cleared flags, the current unit code and
            // company, isShare set to whether this is the first data center, and NEW_STATE.
            var newExp = (Expression)expression.Clone();
            newExp.verifyName = ruleVerify.verifyName;
            newExp.verifyId = ruleVerify.verifyId;
            if (!SystemContextProxy.Instance.IsFirstDataCenter && (newExp.isNeedDown || newExp.isAlreadyDown))
            {
                newExp.verifyId = string.Empty;
                newExp.verifyName = string.Empty;
            }

            newExp.expId = GuidMaker.NewGuid();
            newExp.isStop = false;
            newExp.isAlreadyDown = false;
            newExp.isNeedDown = false;
            newExp.xtdwId = AppServices.Instance.SystemContext.GetUnitCode();
            newExp.isShare = SystemContextProxy.Instance.IsFirstDataCenter;
            newExp.compId = SystemContextProxy.Instance.CompId;
            newExp.bod.state = BusinessObjectState.NEW_STATE;
            if (ruleVerify.expType == RuleUtil.RULE_TYPE_ANALYSE || ruleVerify.expType == RuleUtil.RULE_TYPE_CALC)
            {                
                // SaveAsBoolExp re-keys the child items and opens the save-as editor.
                SaveAsBoolExp(newExp);
            }
            else if (ruleVerify.expType == RuleUtil.RULE_TYPE_FILE || ruleVerify.expType == RuleUtil.RULE_TYPE_QUERY || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_REPORT || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_GENLEDGER || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_LEAFLEDGER)
            {
                ViewModel.CurrentEditExpression = newExp;
                // The audit gist is re-keyed so the copy does not share the source's gist record.
                savaAsExpAuditGist(newExp);
                ExpFileEditView expFileEditView = new ExpFileEditView(this);
                expFileEditView.WindowType = ExpEditorView.ExpEditorViewWindowType.SaveAs;
                Size windowSize = new Size(400, 500);
                Dialogs.ShowModelDialog(expFileEditView, "新增表达式", OnExpViewClose, null, windowSize);

            }
            else if (ruleVerify.expType == RuleUtil.RULE_TYPE_LIST)
            {
                ViewModel.CurrentEditExpression = newExp;
                // The query is loaded by the source expression's id, not the copy's, and marked
                // NEW so it is stored as a new record. OnExpListCheckViewClose gives it a fresh
                // queryExpId.
                ViewModel.queryExp = queryExpService.GetQueryExpByExpId(expression.expId);
                ViewModel.queryExp.bod.state = BusinessObjectState.NEW_STATE;
                ViewModel.CurListCheckQueryExp = ViewModel.queryExp.listCheckQueryExp;
                ExpListCheckEditView expView = new ExpListCheckEditView(this);
                expView.WindowType = ExpEditorView.ExpEditorViewWindowType.SaveAs;
                Size setSize = new Size(450, 500);
                Dialogs.ShowModelDialog(expView, "新增表达式", OnExpListCheckViewClose, null, setSize);
            }
        }

        /// <summary>
        /// StartExpression
        /// </summary>
        /// <param name="expression"></param>
        public void StartExpression(Expression expression)
        {
            // Only a stopped expression is changed: the local flag is cleared and the service
            // enables it by id. A running one is left untouched.
            if (expression.isStop
                )
            {
                expression.isStop = false;
                ruleService.EnableExpression(expression.expId);
            }
        }

        /// <summary>
        /// 下发表达式
        /// </summary>
        /// <param name="expList"></param>
        public void DownExpList(BusinessDataSetObject<Expression> expList)
        {
            // Passes the whole list to the service in one call.
            ruleService.DownExpList(expList);
        }

        /// <summary>
        /// GetConditonName
        /// </summary>
        /// <param name="querySchemeId"></param>
        /// <returns></returns>
        public string GetConditonName(string querySchemeId)
        {
            return querySchemeSetService.GetConditonName(querySchemeId);
        }

        /// <summary>
        /// GetQueryExpFullName
        /// </summary>
        /// <param name="queryExpId"></param>
        /// <returns></returns>
        public string GetQueryExpFullName(string queryExpId)
        {
            return queryExpService.GetQueryExpFullName(queryExpId);
        }

        /// <summary>
        /// StopExpression
        /// </summary>
        /// <param name="expressionList"></param>
        public void StopExpression(IBusinessDataSetObject<Expression> expressionList)
        {
            // The service is called for every expression in the list, including ones that were
            // already stopped.
            foreach (var expression in expressionList.list)
            {
                if (!expression.isStop)
                {
                    expression.isStop = true;
                }

                ruleService.StopExpression(expression);
            }
        }

        /// <summary>
        /// CheckReferenceOfExpItem
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool CheckReferenceOfExpItem(Expression exp)
        {
            return ruleService.CheckReferenceOfExpItem(exp);
        }

        /// <summary>
        /// SeeExpression
        /// </summary>
        /// <param name="expID"></param>
        public void SeeExpression(string expID)
        {
            // Replaces ViewModel with a new RuleViewModel, so it works without a prepared view
            // model but discards any existing one. It loads the expression by id with an empty
            // first argument, then its verify, and opens a read-only view chosen by expType.
            ViewModel = new RuleViewModel();

            Expression expression = ruleService.GetExpression(string.Empty, expID);
            RuleVerify ruleVerify = ruleService.GetRuleVerify(expression.verifyId);
            expression.verifyName = ruleVerify.verifyName;
            ViewModel.CurrentEditExpression = expression;
            ViewModel.CurrentTreeNodeRuleVerify = ruleVerify;
            if (ruleVerify.expType == RuleUtil.RULE_TYPE_ANALYSE || ruleVerify.expType == RuleUtil.RULE_TYPE_CALC)
            {
                ExpEditorView expEditorView = new ExpEditorView(this);
                expEditorView.WindowType = ExpEditorView.ExpEditorViewWindowType.See;
                Size windowSize = new Size(400, 500);
                Dialogs.ShowModelDialog(expEditorView, "查看表达式", null, null, windowSize);
            }
            else if (ruleVerify.expType == RuleUtil.RULE_TYPE_FILE || ruleVerify.expType == RuleUtil.RULE_TYPE_QUERY || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_REPORT || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_GENLEDGER || ruleVerify.expType == RuleUtil.RULE_TYPE_QUAY_LEAFLEDGER)
            {
                ExpFileEditView expFileEditView = new ExpFileEditView(this);
                expFileEditView.WindowType = ExpEditorView.ExpEditorViewWindowType.See;
                Size windowSize = new Size(400, 500);
                Dialogs.ShowModelDialog(expFileEditView, "查看表达式", OnExpModifyViewClose, null, windowSize);
            }
            else if (ruleVerify.expType == RuleUtil.RULE_TYPE_LIST)
            {
                // List-check expressions need their query expression loaded by queryExpId and
                // flagged for list-check before the view opens.
                ViewModel.queryExp = queryExpService.GetQueryExpById(expression.queryExpId);
                ViewModel.queryExp.isForListCheck = true;
                ViewModel.CurListCheckQueryExp = ViewModel.queryExp.listCheckQueryExp;
                ExpListCheckEditView expView = new ExpListCheckEditView(this);
                expView.WindowType = ExpEditorView.ExpEditorViewWindowType.See;
                Size setSize = new Size(450, 500);
                Dialogs.ShowModelDialog(expView, "查看表达式", null, null, setSize);
            }
        }

        /// <summary>
        /// 另存稽核结果库
        /// </summary>
        /// <param name="exp"></param>
        public void savaAsExpAuditGist(Expression exp)
        {
            // Does nothing when no audit gist is attached. Otherwise the gist gets a new id and
            // NEW_STATE, and exp.gistId is pointed at that new id.
            if (exp.auditGistObj != null)
            {
                exp.auditGistObj.bod.state = BusinessObjectState.NEW_STATE;
                exp.auditGistObj.GistId = GuidMaker.NewGuid();
                exp.gistId = exp.auditGistObj.GistId;                
            }
        }

        /// <summary>
        /// ModifyExpItemName
        /// </summary>
        /// <param name="expressionItem"></param>
        public void ModifyExpItemName(ExpressionItem expressionItem)
        {
            // Remembers the item's state and forces UPDATE_STATE while the rename dialog is open.
            // OK merges the change log; cancel reverts. Either way the original state comes back,
            // so an item that was NEW is still NEW after renaming.
            expressionItem.Edit();
            ViewModel.CurrentExpressionItem = expressionItem;
            int tempState = ViewModel.CurrentExpressionItem.bod.state;
            ViewModel.CurrentExpressionItem.bod.state = BusinessObjectState.UPDATE_STATE;

            ExpItemRenameView expItemRenameView = new ExpItemRenameView(this);
            Dialogs.ShowModelDialog(expItemRenameView, "修改显示名称", (e, o) =>
                {
                    if (expItemRenameView.IsClickOk)
                    {
                        ViewModel.CurrentExpressionItem.MergeChangeLog();
                        ViewModel.CurrentExpressionItem.bod.state = tempState;
                    }
                    else
                    {
                        ViewModel.CurrentExpressionItem.CancelUpdate();
                        ViewModel.CurrentExpressionItem.bod.state = tempState;
                    }
                });
        }

        /// <summary>
        /// SaveOrUpdateExpression
        /// </summary>
        public void SaveOrUpdateExpression()
        {
            // Stores an expression that was just added or copied. Main form: it is saved as NEW
            // through the service and its change log is merged. Rule editor: the verify and its
            // rule are flagged UPDATE unless the verify is NEW, and the expression takes the state
            // from StateManager before being appended.
            bool modifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is RuleVerify;
            if (modifyInMainForm)
            {
                ViewModel.CurrentEditExpression.bod.state = BusinessObjectState.NEW_STATE;
                ruleService.SaveExpression(ViewModel.CurrentEditExpression);
                // Only shown in the list when it belongs to the selected verify. Example: a copy
                // made outside the first data center from a sent-down expression has an empty
                // verifyId, so it is saved but not added.
                if (ViewModel.CurrentEditExpression.verifyId == ViewModel.CurrentTreeNodeRuleVerify.verifyId)
                {
                    ViewModel.ExpressionList.list.Add(ViewModel.CurrentEditExpression);
                }
                ViewModel.CurrentEditExpression.MergeChangeLog();
            }
            else
            {
                if (ViewModel.CurrentEditRuleVerify.bod.state != BusinessObjectState.NEW_STATE)
                {
                    ViewModel.CurrentEditRuleVerify.bod.state = BusinessObjectState.UPDATE_STATE;
                    ViewModel.CurrentEditRule.bod.state = BusinessObjectState.UPDATE_STATE;
                }
                int expState = StateManager.GetFinalState(ViewModel.CurrentEditRuleVerify, ViewModel.CurrentEditExpression);
                ViewModel.CurrentEditExpression.bod.state = expState;
                ViewModel.CurrentEditRuleVerify.expressionList.list.Add(ViewModel.CurrentEditExpression);
            }
        }

        /// <summary>
        /// OpenSetFetchExp
        /// </summary>
        public void SetFetchExp()
        {
            // Rebuilds CurrentExpressionItemList from the saved formula, so the fetch dialog
            // starts from the saved formula. In this class, ApplyFormulaChange is what copies the
            // list back.
            genExpItemListByExpFormula();
            ExpFetchView expFetchView = new ExpFetchView(this);
            Size windowSize = new Size(680d, 550d);

            Dialogs.ShowModelDialog(expFetchView, "取数设置", null, null, windowSize);
        }

        /// <summary>
        /// SetApplyCompanyList
        /// </summary>
        public void SetApplyCompanyList()
        {
            PrileVex.AM.CommonModule.View.SelectCompanyView applyCompanySelectView = new PrileVex.AM.CommonModule.View.SelectCompanyView();

            Dialogs.ShowModelDialog(applyCompanySelectView, "适用单位选择", (e, o) =>
            {
            }, null, new Size(450, 500));
        }

        /// <summary>
        /// SetApplyRange
        /// </summary>
        /// <param name="onComplete"></param>
        public void SetApplyRange(OnComplete onComplete)
        {
            // Opens the range dialog in editable mode.
            SetApplyRange(onComplete, false);
        }

        /// <summary>
        /// SetApplyRange
        /// </summary>
        /// <param name="onComplete"></param>
        public void SetApplyRange(OnComplete onComplete,Boolean isSee)
        {
            // isSee is passed to the view as its read-only flag. On OK with a selection, both the
            // range object and rangeId are set on CurrentEditExpression before onComplete gets the
            // range. Cancel or no selection changes nothing.
            PrileVex.AM.CommonModule.View.ApplyRangeSelectView applyRangeSelectView = new PrileVex.AM.CommonModule.View.ApplyRangeSelectView();
            applyRangeSelectView.IsSelectRange = true;
            applyRangeSelectView.IsSee = isSee;
            Dialogs.ShowModelDialog(applyRangeSelectView, "适用范围选择", (e, o) =>
            {
                if (applyRangeSelectView.IsClickOK)
                {
                    ApplyRange list = applyRangeSelectView.GetSelectedApplyRange();
                    if (list != null)
                    {
                        ViewModel.CurrentEditExpression.applyRange = list;
                        ViewModel.CurrentEditExpression.rangeId = list.rangeId;
                        if (onComplete != null)
                        {
                            onComplete(list);
                        }
                    }
                }
            }, null, new Size(450, 500));
        }

        /// <summary>
        /// AddExpAnalyseItem
        /// </summary>
        public void AddExpAnalyseItem()
        {
            // The new item is tied to the current expression's id, company and data center. It
            // joins expAnalyseItemList as NEW only on OK; on cancel it is reverted and not added.
            ExpAnalyseItem expAnalyseItem = new ExpAnalyseItem();
            expAnalyseItem.analyseItemId = GuidMaker.NewGuid();
            expAnalyseItem.analyseItemName = string.Empty;
            expAnalyseItem.expId = ViewModel.CurrentEditExpression.expId;
            expAnalyseItem.compId = ViewModel.CurrentEditExpression.compId;
            expAnalyseItem.dataCenter = ViewModel.CurrentEditExpression.dataCenter;
            ViewModel.CurrentExpAnalyseItem = expAnalyseItem;

            Size setWindowSize = new Size(400, 300);

            ExpAnalyseItemView expAnalyseItemView = new ExpAnalyseItemView(this);
            Dialogs.ShowModelDialog(expAnalyseItemView, "稽核分析项", (e, o) =>
                {
                    if (expAnalyseItemView.IsClickOk)
                    {
                        ViewModel.CurrentExpAnalyseItem.bod.state = BusinessObjectState.NEW_STATE;
                        ViewModel.CurrentEditExpression.expAnalyseItemList.list.Add(ViewModel.CurrentExpAnalyseItem);
                    }
                    else
                    {
                        ViewModel.CurrentExpAnalyseItem.CancelUpdate();
                    }
                }, null, setWindowSize);

        }

        /// <summary>
        /// ModifyExpAnalyseItem
        /// </summary>
        /// <param name="expAnalyseItem"></param>
        public void ModifyExpAnalyseItem(ExpAnalyseItem expAnalyseItem)
        {
            // Edit() starts the edit before the dialog opens. On OK an item that was NEW stays NEW
            // and any other becomes UPDATE. On cancel the edit is reverted and the previous state
            // restored.
            expAnalyseItem.Edit();
            ViewModel.CurrentExpAnalyseItem = expAnalyseItem;
            int tempState = ViewModel.CurrentExpAnalyseItem.bod.state;

            ExpAnalyseItemView expAnalyseItemView = new ExpAnalyseItemView(this);
            Size setWindowSize = new Size(400, 300);
            Dialogs.ShowModelDialog(expAnalyseItemView, "稽核分析项", (e, o) =>
                {
                    if (expAnalyseItemView.IsClickOk)
                    {
                        if (tempState == BusinessObjectState.NEW_STATE)
                        {
                            ViewModel.CurrentExpAnalyseItem.bod.state = tempState;
                        }
                        else
                        {
                            ViewModel.CurrentExpAnalyseItem.bod.state = BusinessObjectState.UPDATE_STATE;
                        }
                    }
                    else
                    {
                        ViewModel.CurrentExpAnalyseItem.CancelUpdate();
                        ViewModel.CurrentExpAnalyseItem.bod.state = tempState;
                    }
                }, null, setWindowSize);

        }

        /// <summary>
        /// DeleteExpAnalyseItem
        /// </summary>
        /// <param name="expAnalyseItem"></param>
        public void DeleteExpAnalyseItem(ExpAnalyseItem expAnalyseItem)
        {
            // After confirmation the item is removed from the expression's list; no deletion state
            // is set on it. CurrentExpAnalyseItem is cleared as well.
            Dialogs.Confirm("确定要删除当前选择的稽核分析项吗？", (sender, e) =>
                {
                    if (e.DialogResult != null && e.DialogResult.Value)
                    {
                        ViewModel.CurrentExpAnalyseItem = null;
                        ViewModel.CurrentEditExpression.expAnalyseItemList.list.Remove(expAnalyseItem);
                    }
                });
        }

        /// <summary>
        /// ValidateApplyRangeByExp
        /// </summary>
        /// <param name="expId"></param>
        /// <returns></returns>
        public bool ValidateApplyRangeByExp(string expId)
        {
            return ruleService.ValidateApplyRangeByExp(expId);
        }

        /// <summary>
        /// GetRuleVerify
        /// </summary>
        /// <param name="verifyId"></param>
        /// <returns></returns>
        public RuleVerify GetRuleVerify(string verifyId)
        {
            return ruleService.GetRuleVerify(verifyId);
        }

        // 从菜单式取数设置界面取回公式,目前不支持合并支持多个时将出问题
        public void AddFmisFetchToFormula()
        {
            // 呼出菜单式取数 ;
            FmisSetFetchParam fmisSetFetchParam = new FmisSetFetchParam()
            {
                Host = SystemContextProxy.Instance.FmisSvrAddress,
                CurrentCompanyDB =  SystemContextProxy.Instance.UnitCode,
                UserChar = "s",
                UserCode = SystemContextProxy.Instance.CurrentUser.userId,
                UserName ="示例控制",
                CompanyName = "示例公司"
            };
            // Opens the external menu-style fetch setup with connection and user data from the
            // system context. When it returns a result, the formula id, SQL and display text are
            // wrapped in an FmisFormula and appended as a fetchType 1 item to the working list.
            FmisSetFetchResult fmisSetFetchResult = FmisSetFetchCaller.GetFmisFetchExpression(fmisSetFetchParam);
            if (fmisSetFetchResult.IsGetResult)
            {
                FmisFormula fmisFormula = new FmisFormula();
                fmisFormula.formulaId = fmisSetFetchResult.FormulaId;
                fmisFormula.bdssql = fmisSetFetchResult.Bdssql;
                fmisFormula.bdszw = fmisSetFetchResult.Bdssqlzw;
                fmisFormula.compId = ViewModel.CurrentEditExpression.compId;
                fmisFormula.dataCenter = ViewModel.CurrentEditExpression.dataCenter;
                ExpressionItem ei = new ExpressionItem();
                ei.fetchType = 1;
                ei.expId = ViewModel.CurrentEditExpression.expId;
                ei.expItemId = GuidMaker.NewGuid();
                ei.expItemShowName = fmisFormula.bdszw;
                // The number is the saved item count plus one, not the working list's.
                // ApplyFormulaChange renumbers all items later anyway.
                ei.expItemNo = GetNewExpressionItemNo();
                ei.formula = fmisFormula;
                ei.formulaId = fmisFormula.formulaId;
                ei.compId = ViewModel.CurrentEditExpression.compId;
                ei.dataCenter = ViewModel.CurrentEditExpression.dataCenter;
                ViewModel.CurrentExpressionItemList.list.Add(ei);
            }
        }

        /// <summary>
        /// Appends a ratio fetch as a fetchType 2 item. The fetch is cloned and given a new fetchId
        /// and NEW_STATE, so the item owns its own copy and is not tied to the selection.
        /// </summary>
        public void AddRatioFetchToFormula(RatioFetch ratioFetch)
        {
            ExpressionItem ei = new ExpressionItem();
            ei.fetchType = 2;
            ei.expId = ViewModel.CurrentEditExpression.expId;
            ei.expItemId = GuidMaker.NewGuid();
            ei.ratioFetch = (RatioFetch)ratioFetch.Clone();
            ei.ratioFetch.fetchId = GuidMaker.NewGuid();
            ei.ratioFetch.bod.state = BusinessObjectState.NEW_STATE;
            ei.fetchId = ei.ratioFetch.fetchId;
            ei.expItemShowName = ei.formulaComment;
            ei.expItemNo = GetNewExpressionItemNo();
            ei.compId = ViewModel.CurrentEditExpression.compId;
            ei.dataCenter = ViewModel.CurrentEditExpression.dataCenter;
            ViewModel.CurrentExpressionItemList.list.Add(ei);
        }

        /// <summary>
        /// AddReferenceToFormula
        /// </summary>
        /// <param name="reference"></param>
        public void AddReferenceToFormula(Models.Rule.Reference reference)
        {
            // Appends a reference as a fetchType 3 item. Unlike the ratio case, the reference
            // object itself is attached, not a clone, and the item keeps its referenceId.
            ExpressionItem ei = new ExpressionItem();
            ei.fetchType = 3;
            ei.expId = ViewModel.CurrentEditExpression.expId;
            ei.expItemId = GuidMaker.NewGuid();
            ei.reference = reference;
            ei.referenceId = reference.referenceId;
            ei.expItemShowName = ei.formulaComment;
            ei.expItemNo = GetNewExpressionItemNo();
            ei.compId = ViewModel.CurrentEditExpression.compId;
            ei.dataCenter = ViewModel.CurrentEditExpression.dataCenter;
            ViewModel.CurrentExpressionItemList.list.Add(ei);
        }

        /// <summary>
        /// AddConstToFormula
        /// </summary>
        /// <param name="constText"></param>
        public void AddConstToFormula(string constText)
        {
            // Two checks run in turn: decimal.Parse, which uses the current culture, rejects text
            // that is not a number, then CheckConstFormula limits the digit counts. Example: "abc"
            // fails parsing; "12.5" passes both and becomes a fetchType 4 item holding 12.5.
            decimal fetchConst;
            try
            {
                fetchConst = decimal.Parse(constText);
            }
            catch
            {
                Dialogs.Prompt(constText + " 不是一个有效的常数。");
                return;
            }

            if(!CheckConstFormula(constText))
            {
                return;
            }

            ExpressionItem ei = new ExpressionItem();
            ei.fetchType = 4;
            ei.expId = ViewModel.CurrentEditExpression.expId;
            ei.expItemId = GuidMaker.NewGuid();
            ei.constantValue = fetchConst;
            ei.expItemShowName = ei.formulaComment;
            ei.expItemNo = GetNewExpressionItemNo();
            ei.compId = ViewModel.CurrentEditExpression.compId;
            ei.dataCenter = ViewModel.CurrentEditExpression.dataCenter;
            ViewModel.CurrentExpressionItemList.list.Add(ei);
        }
      
        /// <summary>
        /// CheckConstFormula
        /// </summary>
        /// <param name="constText"></param>
        public bool CheckConstFormula(string constText)
        {
            // Splits at the first '.' and counts characters, not digits. The part before may be at
            // most 14 characters and the part after at most 4. Example: "123.45678" has "123" and
            // "45678"; 5 > 4, so it is rejected. Without a dot the whole text may be at most 14
            // characters.
            if (constText.Contains("."))
            {
                int index = constText.IndexOf('.');
                string subOne = constText.Substring(0, index);
                // The length works out to everything after the dot: Length − index − 1.
                string subTwo = constText.Substring(index + 1, constText.Length - subOne.Length - 1);
                //整数部分大于14位或者小数部分大于4位
                if (subOne.Length > 14 || subTwo.Length > 4)
                {
                    Dialogs.Prompt(constText + " 不是一个有效的常数。");
                    return false;
                }
            }
            else
            {
                if (constText.Length > 14)
                {
                    Dialogs.Prompt(constText + " 不是一个有效的常数。");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// AddOperaToFormula
        /// </summary>
        /// <param name="opera"></param>
        public void AddOperaToFormula(string opera)
        {
            // Operator tokens carry only a display name and no ids. GetCurrentFormula writes them
            // verbatim and ApplyFormulaChange leaves them out of the saved item list.
            ExpressionItem ei = new ExpressionItem();
            ei.expItemShowName = opera;
            ViewModel.CurrentExpressionItemList.list.Add(ei);
        }

        /// <summary>
        /// MoveItemUp
        /// </summary>
        /// <param name="expItem"></param>
        public void MoveItemUp(ExpressionItem expItem)
        {
            // Removes the item and inserts it one place earlier. It expects the item to be in the
            // list and not first.
            int index = ViewModel.CurrentExpressionItemList.list.IndexOf(expItem);
            ViewModel.CurrentExpressionItemList.list.RemoveAt(index);
            ViewModel.CurrentExpressionItemList.list.Insert(index - 1, expItem);
        }

        /// <summary>
        /// MoveItemDown
        /// </summary>
        /// <param name="expItem"></param>
        public void MoveItemDown(ExpressionItem expItem)
        {
            // After removal the list is one shorter; if index+1 equals the new Count, the item
            // goes to the end. Example: [A,B,C], move B: index 1, list [A,C] with Count 2, 1+1 ==
            // 2, giving [A,C,B]. It expects the item not to be last.
            int index = ViewModel.CurrentExpressionItemList.list.IndexOf(expItem);
            ViewModel.CurrentExpressionItemList.list.RemoveAt(index);
            if (index + 1 == ViewModel.CurrentExpressionItemList.list.Count)
            {
                ViewModel.CurrentExpressionItemList.list.Add(expItem);
            }
            else
            {
                ViewModel.CurrentExpressionItemList.list.Insert(index + 1, expItem);
            }
        }

        /// <summary>
        /// MoveCheckItemUp
        /// </summary>
        /// <param name="checkItem"></param>
        public void MoveCheckItemUp(ListCheckConditionItem checkItem)
        {
            // Same move-up as MoveItemUp, applied to the list-check condition items.
            int index = ViewModel.CurListCheckQueryExp.checkConditionList.list.IndexOf(checkItem);
            ViewModel.CurListCheckQueryExp.checkConditionList.list.RemoveAt(index);
            ViewModel.CurListCheckQueryExp.checkConditionList.list.Insert(index - 1, checkItem);
        }

        /// <summary>
        /// MoveCheckItemDown
        /// </summary>
        /// <param name="checkItem"></param>
        public void MoveCheckItemDown(ListCheckConditionItem checkItem)
        {
            // Same move-down as MoveItemDown, applied to the list-check condition items; the same
            // Count comparison decides between append and insert.
            int index = ViewModel.CurListCheckQueryExp.checkConditionList.list.IndexOf(checkItem);
            ViewModel.CurListCheckQueryExp.checkConditionList.list.RemoveAt(index);
            if (index + 1 == ViewModel.CurListCheckQueryExp.checkConditionList.list.Count)
            {
                ViewModel.CurListCheckQueryExp.checkConditionList.list.Add(checkItem);
            }
            else
            {
                ViewModel.CurListCheckQueryExp.checkConditionList.list.Insert(index + 1, checkItem);
            }
        }

        /// <summary>
        /// DeleteOneExpressionItem
        /// </summary>
        /// <param name="expItem"></param>
        public void DeleteOneExpressionItem(ExpressionItem expItem)
        {
            // Refuses when any analyse item's formula, split into tokens, contains this item's
            // name. If the item is not in the working list, the method does nothing.
            foreach (var expAnalyseItem in ViewModel.CurrentEditExpression.expAnalyseItemList.list)
            {
                string enExp = expAnalyseItem.enExp;
                List<string> formulaList = FormulaParser.ParseFormula(enExp);
                if (formulaList.Contains(expItem.expItemName))
                {
                    Dialogs.Prompt("此表达式项已被分析项引用，不可删除。");
                    return;
                }
            }

            int index = ViewModel.CurrentExpressionItemList.list.IndexOf(expItem);
            if (index >= 0)
            {
                ViewModel.CurrentExpressionItemList.list.RemoveAt(index);
            }
        }

        /// <summary>
        /// DeleteAllExpressionItem
        /// </summary>
        public void DeleteAllExpressionItem()
        {
            // Clearing is allowed only when the expression has no analyse items at all, whether or
            // not they refer to any item.
            if (ViewModel.CurrentEditExpression.expAnalyseItemList.list.Count == 0)
            {
                ViewModel.CurrentExpressionItemList.list.Clear();
            }
            else
            {
                Dialogs.Prompt("存在表达式项已被分析项引用，不可删除全部。");
            }
        }

        /// <summary>
        /// ShowRatioSelect
        /// </summary>
        /// <param name="onComplete"></param>
        public void ShowRatioSelect(OnComplete onComplete)
        {
            // onComplete is called on OK without a null check, so callers must pass one; it
            // receives the selection view's model.
            PrileVex.AM.CommonModule.View.RatioSelectView ratioSelectView = new PrileVex.AM.CommonModule.View.RatioSelectView();
            Dialogs.ShowModelDialog(ratioSelectView, "指标", (e, o) =>
                {
                    if (ratioSelectView.IsClickOk)
                    {
                        onComplete(ratioSelectView.ViewModel);
                    }
                }, null, new Size(480, 500));
        }

        /// <summary>
        /// ShowReferenceSelect
        /// </summary>
        /// <param name="onComplete"></param>
        public void ShowReferenceSelect(OnComplete onComplete)
        {
            // On OK the selected reference view model goes to onComplete, which must not be null.
            SelectReferenceView referenceSelectView = new SelectReferenceView(true,false);
            Dialogs.ShowModelDialog(referenceSelectView, "参照项", (e, o) =>
            {
                if (referenceSelectView.IsClickOk)
                {
                    onComplete(referenceSelectView.ViewModel);
                }
            }, null, new Size(480, 550));
        }

        /// <summary>
        /// CheckFormulaIsOk
        /// </summary>
        public bool CheckFormulaIsOk()
        {
            // Builds the formula with ordinal item names and has the service check it against the
            // selected verify's expType. A non-empty result is the error text shown to the user.
            var checkRes =
                ruleService.CheckFormula(GetCurrentFormula(false), ViewModel.CurrentTreeNodeRuleVerify.expType);
            if (checkRes.Length > 0)
            {
                Dialogs.Prompt("表达式无效：" + checkRes);
                return false;
            }

            return true;
        }

        public bool CheckFormulaOfListCheck()
        {
            // Same check for list-check conditions, always with the list rule type.
            var checkRes =
               ruleService.CheckFormula(GetFormulaOfListCheck(), RuleUtil.RULE_TYPE_LIST);
            if (checkRes.Length > 0)
            {
                Dialogs.Prompt("表达式无效：" + checkRes);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ValidateExpName
        /// </summary>
        /// <param name="exp"></param>
        public bool ValidateExpName(Expression exp)
        {
            return ruleService.ValidateExpName(exp);
        }

        /// <summary>
        /// ValidateExpNameInModifyForm
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool ValidateExpNameInModifyForm(Expression exp)
        {
            // Only in the rule editor does it compare names against the verify's in-memory list,
            // skipping the expression with the same expId. In the main form it returns true;
            // server-side checks go through ValidateExpName.
            bool modifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is RuleVerify;
            if (!modifyInMainForm)
            {
                foreach (var item in ViewModel.CurrentEditRuleVerify.expressionList.list)
                {
                    if (item.ExpName.Equals(exp.ExpName) && !item.expId.Equals(exp.expId))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// ApplyFormulaChange
        /// </summary>
        public void ApplyFormulaChange()
        {
            // Writes the working list back. The formula uses ordinal names, and operator tokens
            // (no expId) are skipped. The remaining items are renumbered from 1 and renamed with
            // IntToOrderString in the same order. Example: [X, "+", Y] gives X number 1 and Y
            // number 2, matching the two ordinals in the formula.
            ViewModel.CurrentEditExpression.formula = GetCurrentFormula(false);
            ViewModel.CurrentEditExpression.expressionItemList.list.Clear();
            var itemNo = 0;
            foreach (var expressionItem in ViewModel.CurrentExpressionItemList.list)
            {
                if (expressionItem.expId != null && expressionItem.expId.Length > 0)
                {
                    itemNo++;
                    expressionItem.expItemNo = itemNo;
                    expressionItem.expItemName = FormulaParser.IntToOrderString(itemNo);
                    expressionItem.expItemShowName = expressionItem.formulaComment;
                    // Items not saved yet stay NEW; every other kept item is marked UPDATE.
                    if (expressionItem.bod.state == BusinessObjectState.NEW_STATE)
                    {
                        expressionItem.bod.state = BusinessObjectState.NEW_STATE;
                    }
                    else
                    {
                        expressionItem.bod.state = BusinessObjectState.UPDATE_STATE;
                    }
                    ViewModel.CurrentEditExpression.expressionItemList.list.Add(expressionItem);
                }
            }
        }
        /// <summary>
        /// Refreshes the readable content from item display names; see GetExpContent.
        /// </summary>
        public void updateExpContent()
        {
            // 更新表达式;
            ViewModel.CurrentEditExpression.expContent = GetExpContent();
        }

        /// <summary>
        /// IsEditInMainForm
        /// </summary>
        public bool IsEditInMainForm()
        {
            // The same main-form test is repeated inline in many methods here.
            return ViewModel.CurrentTreeNodeInfo.nodeData is RuleVerify;
        }

        /// <summary>
        /// HasAuditResultByExpId
        /// </summary>
        /// <param name="expId"></param>
        /// <returns></returns>
        public bool HasAuditResultByExpId(string expId)
        {
            return ruleService.HasAuditResultByExpId(expId);
        }

        /// <summary>
        /// CheckAnalyseItemFormulaIsOk
        /// </summary>
        /// <param name="enExp"></param>
        /// <returns></returns>
        public bool CheckAnalyseItemFormulaIsOk(string enExp)
        {
            // Validates an analyse item's formula with a fixed type code; a non-empty result is
            // shown as the error.
            var checkRes = ruleService.CheckFormula(enExp, 2);
            if (checkRes.Length > 0)
            {
                Dialogs.Prompt("表达式无效：" + checkRes);
                return false;
            }

            return true;
        }


        /// <summary>
        /// ShowExpEditorView
        /// </summary>
        private void ShowNewExpressionEditor()
        {
            // On OK it stores the expression like SaveOrUpdateExpression, except that in the main
            // form it is added to ExpressionList without comparing verify ids. On cancel the edit
            // is reverted.
            ExpEditorView editorView = new ExpEditorView(this);
            Size windowSize = new Size(500, 500);
            Dialogs.ShowModelDialog(editorView, "表达式编辑", (e, o) =>
                {
                    bool modifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is RuleVerify;
                    if (editorView.IsClickOk)
                    {
                        //表达式概览界面的新建或复制
                        if (modifyInMainForm)
                        {
                            ViewModel.CurrentEditExpression.bod.state = BusinessObjectState.NEW_STATE;
                            ruleService.SaveExpression(ViewModel.CurrentEditExpression);
                            ViewModel.ExpressionList.list.Add(ViewModel.CurrentEditExpression);
                            ViewModel.CurrentEditExpression.MergeChangeLog();
                        }
                        // 表达式定义的新建
                        else
                        {
                            if (ViewModel.CurrentEditRuleVerify.bod.state != BusinessObjectState.NEW_STATE)
                            {
                                ViewModel.CurrentEditRuleVerify.bod.state = BusinessObjectState.UPDATE_STATE;
                                ViewModel.CurrentEditRule.bod.state = BusinessObjectState.UPDATE_STATE;
                            }
                            int expState = StateManager.GetFinalState(ViewModel.CurrentEditRuleVerify, ViewModel.CurrentEditExpression);
                            ViewModel.CurrentEditExpression.bod.state = expState;
                            ViewModel.CurrentEditRuleVerify.expressionList.list.Add(ViewModel.CurrentEditExpression);
                        }
                    }
                    else
                    {
                        ViewModel.CurrentEditExpression.CancelUpdate();
                    }
                }, null, windowSize);
        }

        /// <summary>
        /// GetCurrentFormula
        /// </summary>
        /// <returns></returns>
        private string GetCurrentFormula(bool isGetComment)
        {
            // Tokens with an expItemId become either their comment or an ordinal; the counter
            // advances only on such items, so operators do not use numbers. Other tokens are taken
            // verbatim. Example: [X, "+", Y] gives [ordinal 1, "+", ordinal 2] before
            // UnparseFormula joins them. Callers in this class pass false.
            List<string> formulaArraylist = new List<string>();

            var itemNo = 0;
            for (int i = 0; i < ViewModel.CurrentExpressionItemList.list.Count; i++)
            {
                ExpressionItem ei = ViewModel.CurrentExpressionItemList.list[i];

                if (ei.expItemId != null && ei.expItemId.Length > 0)
                {
                    if (isGetComment == true)
                    {
                        formulaArraylist.Add(ei.formulaComment);
                    }
                    else
                    {
                        formulaArraylist.Add(FormulaParser.IntToOrderString(++itemNo));
                    }
                }
                else
                {
                    formulaArraylist.Add(ei.expItemShowName);
                }
            }

            return FormulaParser.UnparseFormula(formulaArraylist);
        }

        /// <summary>
        /// GetExpContent
        /// </summary>
        /// <returns></returns>
        private string GetExpContent()
        {
            // The working list is rebuilt from the saved formula first, so the content follows
            // CurrentEditExpression.formula and not any unapplied edits.
            genExpItemListByExpFormula();
            var formulaArraylist = new List<string>();
            for (int i = 0; i < ViewModel.CurrentExpressionItemList.list.Count; i++)
            {
                ExpressionItem ei = ViewModel.CurrentExpressionItemList.list[i];

                formulaArraylist.Add(ei.expItemShowName);
            }
            return FormulaParser.UnparseFormula(formulaArraylist);
        }

        /// <summary>
        /// GetFormulaOfListCheck
        /// </summary>
        /// <returns></returns>
        private string GetFormulaOfListCheck()
        {
            // Conditions with fieldType 1 or 2 become ordinals counted only among themselves;
            // every other condition contributes its caption as is.
            List<string> formulaArraylist = new List<string>();

            int itemNo = 0;
            for (int i = 0; i < ViewModel.CurListCheckQueryExp.checkConditionList.list.Count; i++)
            {
                ListCheckConditionItem ei = ViewModel.CurListCheckQueryExp.checkConditionList.list[i];

                if (ei.fieldType == 1 || ei.fieldType == 2)
                {
                    formulaArraylist.Add(FormulaParser.IntToOrderString(++itemNo));
                }
                else
                {
                    formulaArraylist.Add(ei.fieldCaption);
                }
            }

            return FormulaParser.UnparseFormula(formulaArraylist);
        }

        /// <summary>
        /// FormatNumber
        /// </summary>
        /// <param name="number"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private string FormatNumber(int number, int width)
        {
            // Pads with leading zeros up to width. Example: (7, 3) gives "007", while (1234, 3)
            // stays "1234".
            string s = number.ToString();
            for (; s.Length < width; )
            {
                s = "0" + s;
            }

            return s;
        }


        /// <summary>
        /// GetNewExpressionItemNo
        /// </summary>
        /// <returns></returns>
        private int GetNewExpressionItemNo()
        {
            // Creates an empty saved item list when there is none, so later additions have a list
            // to go to. Otherwise it returns the saved count plus one.
            if (ViewModel.CurrentEditExpression.expressionItemList == null)
            {
                ViewModel.CurrentEditExpression.expressionItemList = new BusinessDataSetObject<ExpressionItem>();
                return 1;
            }
            else
            {
                return ViewModel.CurrentEditExpression.expressionItemList.list.Count + 1;
            }
        }


        /// <summary>
        /// On OK a new queryExpId is generated and set on both the expression and its query
        /// expression, and the edited conditions are linked in. The expression is then stored
        /// through SaveOrUpdateExpression. Any other result reverts the expression.
        /// </summary>
        private void OnExpListCheckViewClose(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult != null && e.DialogResult.Value == true)
            {
                ViewModel.CurrentEditExpression.queryExpId = PrileVex.AM.Common.Guid.GuidMaker.NewGuid();
                ViewModel.queryExp.queryExpId = ViewModel.CurrentEditExpression.queryExpId;
                ViewModel.queryExp.listCheckQueryExp = ViewModel.CurListCheckQueryExp;
                ViewModel.CurrentEditExpression.queryOfExp = ViewModel.queryExp;
                SaveOrUpdateExpression();
            }
            else
            {
                ViewModel.CurrentEditExpression.CancelUpdate();
            }
        }

        /// <summary>
        /// Close handler for the add and save-as file/query dialogs: OK stores the expression
        /// through SaveOrUpdateExpression; anything else reverts it.
        /// </summary>
        private void OnExpViewClose(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult != null && e.DialogResult.Value == true)
            {
                SaveOrUpdateExpression();
            }
            else
            {
                ViewModel.CurrentEditExpression.CancelUpdate();
            }
        }

        /// <summary>
        /// Unlike the add handler, this keeps the existing queryExpId, relinks the edited
        /// conditions and then runs UpdateFileQueryExpression before notifying modifyExpClose.
        /// </summary>
        private void OnExpListCheckModifyViewClose(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult != null && e.DialogResult.Value == true)
            {
                
                ViewModel.queryExp.listCheckQueryExp = ViewModel.CurListCheckQueryExp;
                ViewModel.CurrentEditExpression.queryOfExp = ViewModel.queryExp;
                UpdateFileQueryExpression();
                if (modifyExpClose != null)
                {
                    modifyExpClose(null);
                }
            }
            else
            {
                ViewModel.CurrentEditExpression.CancelUpdate();
            }
        }

        /// <summary>
        /// OK applies the edit through UpdateFileQueryExpression and notifies the stored callback;
        /// anything else reverts the expression.
        /// </summary>
        private void OnExpModifyViewClose(object sender, WindowClosedEventArgs e)
        {
           if (e.DialogResult != null && e.DialogResult.Value == true)
            {
                UpdateFileQueryExpression();
                if (modifyExpClose != null)
                {
                    modifyExpClose(null);
                }
            }
           else
            {
                ViewModel.CurrentEditExpression.CancelUpdate();
            }
        }

        /// <summary>
        /// Main form: the expression is bound to the given verify, saved, and its change logs are
        /// merged on the expression and both child lists before the event is raised. Rule editor:
        /// only states change; expState is the value computed before the dialog opened.
        /// </summary>
        private void SaveExpModify(bool isModifyInMainForm, RuleVerify ruleVerify, int expState)
        {
            if (isModifyInMainForm)
            {
                ViewModel.CurrentEditExpression.verifyId = ruleVerify.verifyId;
                ruleService.SaveExpression(ViewModel.CurrentEditExpression);
                ViewModel.CurrentEditExpression.MergeChangeLog();
                ViewModel.CurrentEditExpression.expressionItemList.MergeChangeLog();
                ViewModel.CurrentEditExpression.expAnalyseItemList.MergeChangeLog();
                BusinessObjectVisitor.Eventer.afterSetValue(ViewModel.CurrentEditExpression, "applyCompanyComment", null);
            }
            else
            {
                if (ViewModel.CurrentEditRuleVerify.bod.state != BusinessObjectState.NEW_STATE)
                {
                    ViewModel.CurrentEditRuleVerify.bod.state = BusinessObjectState.UPDATE_STATE;
                }
                ViewModel.CurrentEditExpression.bod.state = expState;
            }
        }

        /// <summary>
        /// ShowSaveAsExpEditor
        /// </summary>
        private void ShowSaveAsExpEditor()
        {
            // Always saves through the service, whether in the main form or not. The copy joins
            // ExpressionList only when its verify is the selected one; otherwise the edit is
            // reverted on cancel.
            ExpEditorView editorView = new ExpEditorView(this, ExpEditorView.ExpEditorViewWindowType.SaveAs);
            Size windowSize = new Size(500, 500);
            Dialogs.ShowModelDialog(editorView, "表达式编辑", (e, o) =>
                {
                    if (editorView.IsClickOk)
                    {
                        ViewModel.CurrentEditExpression.bod.state = BusinessObjectState.NEW_STATE;
                        ruleService.SaveExpression(ViewModel.CurrentEditExpression);
                        //如果不是新的稽核规则就将新的表达式添加到对应稽核规则的表达式列表中
                        if (ViewModel.CurrentEditExpression.verifyId == ViewModel.CurrentTreeNodeRuleVerify.verifyId)
                        {
                            ViewModel.ExpressionList.list.Add(ViewModel.CurrentEditExpression);
                        }

                        ViewModel.CurrentEditExpression.MergeChangeLog();
                    }
                    else
                    {
                        ViewModel.CurrentEditExpression.CancelUpdate();
                    }
                }, null, windowSize);
        }

        /// <summary>
        /// LoadExpItem
        /// </summary>
        /// <param name="exp"></param>
        private void LoadExpItem(Expression exp)
        {
            // Items are fetched only when the list is missing or empty. The as-cast leaves null if
            // the service returns another type.
            if (exp.expressionItemList == null || exp.expressionItemList.list.Count == 0)
            {
                exp.expressionItemList = ruleService.GetExpressionItemListByExpId(exp.expId) as BusinessDataSetObject<ExpressionItem>;
            }
        }

        /// <summary>
        /// ModifyBoolExp
        /// </summary>
        /// <param name="ruleVerify"></param>
        /// <param name="expression"></param>
        /// <param name="windowType"></param>
        /// <param name="windowCaption"></param>
        private void ModifyBoolExp(RuleVerify ruleVerify, Expression expression, ExpEditorView.ExpEditorViewWindowType windowType, string windowCaption, OnComplete onComplete)
        {
            // Items are loaded before Edit() is called on the expression and its two lists, so the
            // item list exists when it is put into edit.
            ViewModel.CurrentEditExpression = expression;
            bool isModifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is RuleVerify;
            // state 1 is the default used when editing in the main form. In the rule editor the
            // StateManager result is kept. In both the expression is held at UPDATE_STATE while
            // the dialog is open.
            int state = 1;
            if (!isModifyInMainForm)
            {
                state = StateManager.GetFinalState(ViewModel.CurrentEditRuleVerify, ViewModel.CurrentEditExpression);
            }
            ViewModel.CurrentEditExpression.bod.state = BusinessObjectState.UPDATE_STATE;


            LoadExpItem(ViewModel.CurrentEditExpression);
            ViewModel.CurrentEditExpression.Edit();
            ViewModel.CurrentEditExpression.expressionItemList.Edit();
            ViewModel.CurrentEditExpression.expAnalyseItemList.Edit();
            ExpEditorView expEditorView = new ExpEditorView(this);
            expEditorView.WindowType = windowType;
            Size windowSize = new Size(400, 500);

            Dialogs.ShowModelDialog(expEditorView, windowCaption, (e, o) =>
            {
                // Saves only on OK while the state is still UPDATE or NEW; any other case takes
                // the revert path. onComplete is called with true on both paths.
                if (expEditorView.IsClickOk && (ViewModel.CurrentEditExpression.bod.state == BusinessObjectState.UPDATE_STATE || ViewModel.CurrentEditExpression.bod.state == BusinessObjectState.NEW_STATE)) {
                    SaveExpModify( isModifyInMainForm,  ruleVerify, state);
                }
                else
                {
                    ViewModel.CurrentEditExpression.expressionItemList.CancelUpdate();
                    ViewModel.CurrentEditExpression.expAnalyseItemList.CancelUpdate();
                    ViewModel.CurrentEditExpression.CancelUpdate();
                    // The forced UPDATE_STATE is replaced with the state from before editing, so
                    // a cancelled edit does not mark the expression changed.
                    ViewModel.CurrentEditExpression.bod.state = state;
                }
                if (onComplete != null)
                {
                    onComplete(true);
                }
            }, null, windowSize);
        }

        /// <summary>
        /// SaveAsBoolExp
        /// </summary>
        /// <param name="exp"></param>
        private void SaveAsBoolExp(Expression exp)
        {
            // Gives the copy's analyse items and expression items new ids and NEW_STATE, pointing
            // them at the copy's expId. An embedded ratio fetch is re-keyed too, and the item's
            // fetchId follows it. The save-as editor then opens on the copy.
            foreach (var expAnalyseItem in exp.expAnalyseItemList.list)
            {
                expAnalyseItem.analyseItemId = GuidMaker.NewGuid();
                expAnalyseItem.bod.state = BusinessObjectState.NEW_STATE;                
                expAnalyseItem.expId = exp.expId;
            }

            foreach (var expressionItem in exp.expressionItemList.list)
            {
                expressionItem.expItemId = GuidMaker.NewGuid();
                expressionItem.bod.state = BusinessObjectState.NEW_STATE;                
                expressionItem.expId = exp.expId;
                //处理内部的应用范围，其他数据会自动保存。
                if (expressionItem.ratioFetch != null)
                {
                    expressionItem.ratioFetch.fetchId = GuidMaker.NewGuid();
                    expressionItem.ratioFetch.bod.state = BusinessObjectState.NEW_STATE;                
                    expressionItem.fetchId = expressionItem.ratioFetch.fetchId;
                }
            }


            ViewModel.CurrentEditExpression = exp;
            ShowSaveAsExpEditor();
        }

        /// <summary>
        /// 根据表达式公式生成组成项列表
        /// </summary>
        private void genExpItemListByExpFormula()
        {
            // Splits the saved formula into tokens. A token starting with an upper-case letter is
            // matched by expItemName against the saved items, and the first match is added; an
            // upper-case token with no match is left out. Any other token becomes a display-only
            // item. The working list is replaced each time.
            string formula = ViewModel.CurrentEditExpression.formula;
            List<string> formulaArraylist = FormulaParser.ParseFormula(formula);
            ViewModel.CurrentExpressionItemList = new BusinessDataSetObject<ExpressionItem>();
            //截取添加表达式
            for (int i = 0; i < formulaArraylist.Count; i++)
            {
                string oneFormula = formulaArraylist[i];
                if (Char.IsUpper(oneFormula[0]))
                {
                    for (int j = 0; j < ViewModel.CurrentEditExpression.expressionItemList.list.Count; j++)
                    {
                        if (ViewModel.CurrentEditExpression.expressionItemList.list[j].expItemName.Equals(oneFormula))
                        {
                            ViewModel.CurrentExpressionItemList.list.Add(ViewModel.CurrentEditExpression.expressionItemList.list[j]);
                            break;
                        }
                    }
                }
                else
                {
                    ViewModel.CurrentExpressionItemList.list.Add(new ExpressionItem() { expItemShowName = oneFormula });
                }
            }
        }

        /// <summary>
        /// ModifyListCheckExp
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="windowCaption"></param>
        /// <param name="windowType"></param>
        /// <param name="onComplete"></param>
        private void ModifyListCheckExp(Expression expression, string windowCaption, ExpEditorView.ExpEditorViewWindowType windowType, OnComplete onComplete)
        {
            // An attached query is reused; otherwise it is loaded by queryExpId and attached. If
            // loading returns null, CurListCheckQueryExp keeps its previous value.
            // ModifyFileQueryExpression then handles state as for file/query types.
            if (expression.queryOfExp == null)
            {
                ViewModel.queryExp = queryExpService.GetQueryExpById(expression.queryExpId);
                if (ViewModel.queryExp != null)
                {
                    ViewModel.queryExp.isForListCheck = true;
                    ViewModel.CurListCheckQueryExp = ViewModel.queryExp.listCheckQueryExp;
                    expression.queryOfExp = ViewModel.queryExp;
                }
            }
            else
            {
                ViewModel.queryExp = expression.queryOfExp;
                ViewModel.queryExp.isForListCheck = true;
                ViewModel.CurListCheckQueryExp = expression.queryOfExp.listCheckQueryExp;

            }
            
            ModifyFileQueryExpression(expression);
            ExpListCheckEditView expView = new ExpListCheckEditView(this);
            expView.WindowType = windowType;
            modifyExpClose = onComplete;
            Size setSize = new Size(450, 500);
            Dialogs.ShowModelDialog(expView, windowCaption, OnExpListCheckModifyViewClose, null, setSize);
        }

        private bool IsShareRuleVerify(RuleVerify ruleVerify)
        {
            // Returns true when the verify's xtdwId equals the current unit code. Otherwise it
            // prompts that copying or adding is not allowed and returns false.
            if (ruleVerify.xtdwId != AppServices.Instance.SystemContext.GetUnitCode())
            {
                Dialogs.Prompt("共享的规则下不允许新增或复制表达式。");
                return false;
            }
            return true;
        }

        private bool IsShareExp(Expression exp)
        {
            // True when the expression's xtdwId differs from the current unit code. No prompt;
            // callers use it to fall back to read-only viewing.
            if (exp.xtdwId != AppServices.Instance.SystemContext.GetUnitCode())
            {
            
                return true;
            }
            return false;
        }
        #endregion IExpController 成员
    }
}
