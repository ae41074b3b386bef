/*
 * Lets the user add, copy, edit, view, delete, stop, start and hand down RuleVerify objects that
 * belong to a rule, along with their ask data, through modal RuleVerifyView and VerifyAskDataView
 * dialogs. All methods share the ViewModel, which holds the verify being edited, its expression
 * and ask-data lists, the rule's VerifyList and the selected tree node, so callers must assign
 * ViewModel before using it; only SeeRuleVerify builds its own. When the selected tree node holds
 * a Rule (the main form), an OK click saves straight through the rule service and updates the
 * tree. Otherwise only bod.state is set on CurrentEditRule and CurrentEditRuleVerify, and saving
 * is left to whoever holds the rule. The stored OnComplete callbacks run with null after a
 * successful add, copy or edit.
 */
using System;
using System.Collections.Generic;
using PrileVex.Portal.Common.UnityModel.Control;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.Rule.View;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Common.Enum;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common;
using PrileVex.Portal.Services.AppServices;
using PrileVex.AM.Common.BusinessObjectUtil;
using PrileVex.RIA.Base.BO;
using Guid = PrileVex.AM.Common.Guid;

namespace PrileVex.AM.Rule.Controller
{
    public class VerifyController : ControlBase, IVerifyController
    {
        /// <summary>
        /// Built once in the constructor, so each controller instance works through its own
        /// RuleService and QueryExpService.
        /// </summary>
        private IRuleService ruleService;
        /// <summary>
        /// Used only when a verify whose expType is query is copied, to fetch the query attached to
        /// each old expression.
        /// </summary>
        private IQueryExpService queryExpService;

        //新增或复制稽核方法回调
        private OnComplete completeHandler;
        //修改稽核方法回调
        private OnComplete completeModfHandler;

        public VerifyController()
        {
            ruleService = new RuleService();
           queryExpService = new QueryExpService();
        }

        /// <summary>
        /// The dialog close callbacks read this object when the dialog closes, not when it opens,
        /// so replacing it while a dialog is open changes what gets saved.
        /// </summary>
        public IRuleViewModel ViewModel { get; set; }

        public IExpController ExpController { get; set; }

        #region IVerifyController 成员

        /// <summary>
        /// Both overrides are empty; loading and saving go through the verify-specific methods
        /// below.
        /// </summary>
        public override void LoadBusinessObject(OnComplete onComplete)
        {

        }

        public override void SaveBusinessObject()
        {

        }

        /// <summary>
        /// Finds the child of the current tree node whose id matches newNode (see IsFoundNode) and
        /// removes it. When the current node holds a Rule, the matching verify is also dropped from
        /// that rule's ruleVerifyList. With isRemove false, newNode is put back at the same index
        /// and CurrentEditRuleVerify is appended to ruleVerifyList. If no child matches, nothing
        /// changes.
        /// </summary>
        public void UpdateOrRemoveCurrentTreeNode(TreeNodeInfo newNode, bool isRemove)
        {
            foreach (var node in ViewModel.CurrentTreeNodeInfo.childNodeList.list)
            {
                bool found = false;
                found = IsFoundNode(newNode, node);
                if (found)
                {
                    int index = ViewModel.CurrentTreeNodeInfo.childNodeList.list.IndexOf(node);
                    ViewModel.CurrentTreeNodeInfo.childNodeList.list.RemoveAt(index);

                    if (ViewModel.CurrentTreeNodeInfo.nodeData is PrileVex.AM.Models.Rule.Rule)
                    {
                        DeleteNode(node.nodeData as RuleVerify);
                    }

                    if (!isRemove)
                    {
                        /*--------------------------- 添加新节点 ----------------------------*/
                        newNode.Parent = ViewModel.CurrentTreeNodeInfo;
                        // Reusing the removed index keeps the order: replacing the 2nd of 4
                        // children puts the new node back in 2nd place.
                        ViewModel.CurrentTreeNodeInfo.childNodeList.list.Insert(index, newNode);

                        if (ViewModel.CurrentTreeNodeInfo.nodeData is PrileVex.AM.Models.Rule.Rule)
                        {
                            (ViewModel.CurrentTreeNodeInfo.nodeData as PrileVex.AM.Models.Rule.Rule).ruleVerifyList.list.Add(ViewModel.CurrentEditRuleVerify);
                        }

                        // A node set aside in TempCurrentTreeNodeInfo becomes current again and is
                        // cleared, so it is restored only once.
                        if (ViewModel.TempCurrentTreeNodeInfo != null)
                        {
                            ViewModel.CurrentTreeNodeInfo = ViewModel.TempCurrentTreeNodeInfo;
                            ViewModel.TempCurrentTreeNodeInfo = null;
                        }
                    }

                    // Leave the loop at the first match, because the list was changed inside the
                    // foreach.
                    break;
                }
            }

        }

        /// <summary>
        /// Loads the verifies by rule id and puts the same list object on the rule, so both see
        /// later adds and removes. The cast requires the service to return a BusinessDataSetObject.
        /// It then makes one ask-data call per verify, so 5 verifies cost 6 service calls.
        /// </summary>
        public void LoadVerifyList(PrileVex.AM.Models.Rule.Rule rule)
        {
            ViewModel.VerifyList = ruleService.GetRuleVerifyList(rule.ruleId);
            rule.ruleVerifyList = (BusinessDataSetObject<RuleVerify>)ViewModel.VerifyList;
            foreach (var verify in ViewModel.VerifyList.list)
            {
                verify.AskDataList = ruleService.GetAskDataListByVerifyID(verify.verifyId);
            }
        }

        public IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(PrileVex.AM.Models.Rule.Rule rule)
        {
            return ruleService.GetRuleVerifyList(rule);
        }

        //用于添加规则前判断参照规则是否是本级创建
        public void AddRuleVerify(PrileVex.AM.Models.Rule.Rule rule, OnComplete onComplete)
        {
            // IsShareRule shows its prompt and returns false when the rule belongs to another
            // unit; in that case the callback is not stored.
            if (!IsShareRule(rule)) return;
            //赋值保存方法回调
            completeHandler = onComplete;

            RuleVerify ruleVerify = RuleVerify.GetNewInstance();
            // A new verify starts enabled and not handed down, and takes its company, data center
            // and owning unit from the rule.
            ruleVerify.verifyId = Guid.GuidMaker.NewGuid();
            ruleVerify.ruleId = rule.ruleId;
            ruleVerify.expType = (int)ExpType.ExpTypeVerify;
            ruleVerify.autoSign = true;
            ruleVerify.isAlreadyDown = false;
            ruleVerify.isNeedDown = false;
            ruleVerify.isStop = false;
            ruleVerify.compId = rule.compId;
            ruleVerify.dataCenter = rule.dataCenter;
            ruleVerify.xtdwId = rule.xtdwId;

            // At this point the new verify exists only on the view model; it reaches the server,
            // the tree and VerifyList in the close callback of ShowNewRuleVerifyEditor.
            ViewModel.CurrentEditRuleVerify = ruleVerify;
            ViewModel.CurrentEditRuleVerify.bod.state = BOState.New;
            ViewModel.ExpressionList = ruleVerify.expressionList;
            ViewModel.AskDataList = ruleVerify.AskDataList;

            // Falls back to the rule of the selected tree node. That is the rule the close
            // callback marks when the edit is not in the main form.
            if (ViewModel.CurrentEditRule == null)
            {
                ViewModel.CurrentEditRule = ViewModel.CurrentTreeNodeRule;
            }
            ShowNewRuleVerifyEditor(RuleVerifyWindowTitleType.RuleVerifyWindowTitleTypeAdd);
        }

        /// <summary>
        /// 修改稽核方法的入口
        /// </summary>
        public void ModifyRuleVerify(RuleVerify ruleVerify, OnComplete completeEvent)
        {
            //赋值保存回调
            completeModfHandler = completeEvent;
            // The callback is stored before the null check, so even a call with a null verify
            // replaces the previous callback.
            if (ruleVerify == null)
            {
                Dialogs.Prompt("请选择稽核方法。");
                return;
            }
            // A verify that is pending hand-down, already handed down, stopped or owned by another
            // unit opens read-only in See mode. Every other verify opens in Manager mode.
            if (ruleVerify.isNeedDown || ruleVerify.isAlreadyDown || ruleVerify.isStop || IsShareVerify(ruleVerify))
            {
                ModifyRuleVerify(ruleVerify, RuleVerifyView.RuleVerifyViewWindowType.See);
            }
            else
            {
                ModifyRuleVerify(ruleVerify, RuleVerifyView.RuleVerifyViewWindowType.Manager);
            }
        }

        /// <summary>
        /// Uses the same routing as the overload above but leaves completeModfHandler untouched, so
        /// whichever callback was stored last runs after a save.
        /// </summary>
        public void ModifyRuleVerify(RuleVerify ruleVerify)
        {
            if (ruleVerify == null)
            {
                Dialogs.Prompt("请选择稽核方法。");
                return;
            }
            if (ruleVerify.isNeedDown || ruleVerify.isAlreadyDown || ruleVerify.isStop || IsShareVerify(ruleVerify))
            {
                ModifyRuleVerify(ruleVerify, RuleVerifyView.RuleVerifyViewWindowType.See);
            }
            else
            {
                ModifyRuleVerify(ruleVerify, RuleVerifyView.RuleVerifyViewWindowType.Manager);
            }
        }

        /// <summary>
        /// Fetches the verify by id, fills in its ask data and value signs, then replaces ViewModel
        /// with a fresh RuleViewModel, which drops the previous tree and rule state. The dialog has
        /// no close callback, so nothing is saved.
        /// </summary>
        public void SeeRuleVerify(string ruleVerifyID)
        {
            RuleVerify ruleVerify = ruleService.GetRuleVerify(ruleVerifyID);
            SetVerifyInfo(ruleVerify);
            ViewModel = new RuleViewModel();
            ViewModel.CurrentEditRuleVerify = ruleVerify;
            ViewModel.AskDataList = ruleVerify.AskDataList;
            RuleVerifyView verifyView = new RuleVerifyView(this) { WindowType = RuleVerifyView.RuleVerifyViewWindowType.See };
            Dialogs.ShowModelDialog(verifyView, "查看稽核方法", null, null, getSize());
        }

        /// <summary>
        /// Edits a clone, so the object in the tree and lists stays untouched until a save replaces
        /// it. ExpressionList comes from the passed verify, while AskDataList comes from the clone.
        /// </summary>
        public void ModifyRuleVerify(RuleVerify ruleVerify, RuleVerifyView.RuleVerifyViewWindowType windowType)
        {
            bool isModifyInMainForm = false;
            // The default Update state only matters outside the main form, where it is overwritten
            // before use; SaveRuleVerify ignores it in the main form.
            int state = BOState.Update;
            if (ViewModel.CurrentEditRule == null)
            {
                ViewModel.CurrentEditRule = ViewModel.CurrentTreeNodeRule;
            }

            if (ruleVerify == null)
            {
                Dialogs.Prompt("请选择稽核方法。");
                return;
            }

            // Runs before the clone so that ask data and value signs are loaded on the source
            // first.
            SetVerifyInfo(ruleVerify);

            ViewModel.ExpressionList = ruleVerify.expressionList;
            ViewModel.CurrentEditRuleVerify = ruleVerify.Clone() as RuleVerify;
            ViewModel.AskDataList = ViewModel.CurrentEditRuleVerify.AskDataList;

            // "Main form" means the selected tree node holds a Rule; this decides between saving
            // at once and only marking states.
            isModifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is PrileVex.AM.Models.Rule.Rule;
            if (!isModifyInMainForm)
            {
                // Outside the main form the state the verify should finally carry is computed
                // first and kept in the local state.
                state = StateManager.GetFinalState(ViewModel.CurrentEditRule, ViewModel.CurrentEditRuleVerify);
            }
            // bod.state is set to Deleted, the same value EditAskData_Closed writes after an
            // ask-data edit, so OK saves a plain name or content change too.
            ViewModel.CurrentEditRuleVerify.bod.state = BOState.Deleted;

            // Edit is paired with CancelUpdate in the cancel branch of the close callback.
            ViewModel.CurrentEditRuleVerify.Edit();
            var formView = new RuleVerifyView(this);
            formView.WindowType = windowType;
            string title = "修改稽核方法";
            if (windowType == RuleVerifyView.RuleVerifyViewWindowType.See)
            {
                title = "查看稽核方法";
            }
            Dialogs.ShowModelDialog(formView, title, (object e, WindowClosedEventArgs o) =>
            {
                // Saving happens only when OK was clicked and the state is Deleted or New.
                if (formView.IsClickOk && (ViewModel.CurrentEditRuleVerify.bod.state == BOState.Deleted || ViewModel.CurrentEditRuleVerify.bod.state == BOState.New))
                {
                    // After the save, the modify callback is invoked with null.
                    SaveRuleVerify(isModifyInMainForm, state);
                    if (completeModfHandler != null)
                    {
                        completeModfHandler(null);
                    }
                }
                else
                {
                    // On cancel or in See mode, any state other than Update is rolled back with
                    // CancelUpdate. Outside the main form, the state computed before the dialog
                    // opened is then put back on the clone.
                    if (ViewModel.CurrentEditRuleVerify.bod.state != BOState.Update)
                        ViewModel.CurrentEditRuleVerify.CancelUpdate();
                    if (!isModifyInMainForm)
                    {
                        ViewModel.CurrentEditRuleVerify.bod.state = state;
                    }
                }
            }, null, getSize());
        }

        /// <summary>
        /// Checks run in this order: the server refuses verifies that are referenced, then
        /// CheckDownState refuses handed-down ones, each with its own prompt. In the main form the
        /// verify is deleted on the server and its tree node removed. Otherwise the rule is only
        /// marked Deleted, unless it is New. In both cases the verify leaves VerifyList and
        /// CurrentEditRuleVerify is cleared.
        /// </summary>
        public void DeleteRuleVerify(RuleVerify ruleVerify)
        {
            bool isModifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is PrileVex.AM.Models.Rule.Rule;
            if (!ruleService.CanDeleteRuleVerify(ruleVerify.verifyId))
            {
                Dialogs.Prompt("无法删除被引用的稽核方法。");
                return;
            }
            if (CheckDownState(ruleVerify))
            {
                return;
            }
            if (isModifyInMainForm)
            {
                ruleService.DeleteRuleVerify(ruleVerify);

                // The node built here only serves to match the existing child by verifyId.
                UpdateOrRemoveCurrentTreeNode(TreeHelper.MakeTreeNodeInfo(ruleVerify), true);
            }
            else
            {
                if (ViewModel.CurrentEditRule.bod.state != BOState.New)
                    ViewModel.CurrentEditRule.bod.state = BOState.Deleted;
            }

            DeleteVerifyData(ruleVerify);
        }

        //用于在保存前判断参照规则是否是本级创建
        public void SaveAsRuleVerify(PrileVex.AM.Models.Rule.Rule rule, RuleVerify theRuleVerify, OnComplete onComplete)
        {
            // IsShareRule is checked first, so at most one prompt appears before the method
            // returns.
            if (!IsShareRule(rule) || !IsCanSaveAs(rule)) return;

            // Value signs are fetched again from the service for the source verify rather than
            // taken from the clone.
            RuleVerify ruleVerify = (RuleVerify)theRuleVerify.Clone();
            ruleVerify.verifyValueSignList = GetVerifyValueSignList(theRuleVerify);
            ruleVerify.ruleId = rule.ruleId;
            ruleVerify.verifyId = Guid.GuidMaker.NewGuid();
            ruleVerify.isStop = false;
            ruleVerify.isAlreadyDown = false;
            ruleVerify.isNeedDown = false;
            ruleVerify.xtdwId = AppServices.Instance.SystemContext.GetUnitCode();
            ruleVerify.isShare = SystemContextProxy.Instance.IsFirstDataCenter;
            ruleVerify.compId = SystemContextProxy.Instance.CompId;
            //赋值保存回调
            completeHandler = onComplete;

            // Must run after verifyId is set above, because it points every ask data and value
            // sign at the new verify with a fresh id and state New.
            AddruleVerifyRelationDetail(ruleVerify);

            // Each expression gets a new id, the current unit, company and share flag, and the new
            // verifyId. Its analyse items and expression items are then re-pointed to the new
            // expId. The old id is kept in tempexpId for the query lookup.
            foreach (Expression exp in ruleVerify.expressionList.list)
            {
                string tempexpId = exp.expId;
                exp.expId = Guid.GuidMaker.NewGuid();
                exp.bod.state = BOState.New;
                exp.isStop = false;
                exp.isAlreadyDown = false;
                exp.isNeedDown = false;
                exp.xtdwId = AppServices.Instance.SystemContext.GetUnitCode();
                exp.isShare = SystemContextProxy.Instance.IsFirstDataCenter;
                exp.compId = SystemContextProxy.Instance.CompId;
                exp.verifyId = ruleVerify.verifyId;//创建该表达式对象的子项：表达式分析项
                // Receives the expression already carrying its new expId and verifyId.
                IExpController expCtrl = new ExpController();
                expCtrl.savaAsExpAuditGist(exp);

                foreach (ExpAnalyseItem item in exp.expAnalyseItemList.list)
                {
                    item.analyseItemId = Guid.GuidMaker.NewGuid();
                    item.bod.state = BOState.New;
                    item.expId = exp.expId;
                }

                foreach (ExpressionItem item in exp.expressionItemList.list)
                {
                    item.expItemId = Guid.GuidMaker.NewGuid();
                    item.bod.state = BOState.New;
                    item.expId = exp.expId;
                    if (item.ratioFetch != null)
                    {
                        // A ratioFetch under an item also gets a new id and the New state when
                        // there is one, and the item points to it; null is skipped.
                        item.ratioFetch.fetchId = Guid.GuidMaker.NewGuid();
                        item.ratioFetch.bod.state = BOState.New;
                        item.fetchId = item.ratioFetch.fetchId;
                    }
                }
                // Uses the old expression id, since only that one exists on the server.
                ListCheckNewValue(theRuleVerify, exp, tempexpId);
            }
            // As in AddRuleVerify, the copy is New and lives only on the view model. VerifyList is
            // pointed at the target rule's list so the close callback adds the copy there.
            ruleVerify.bod.state = BOState.New;
            ViewModel.CurrentEditRuleVerify = ruleVerify;
            ViewModel.ExpressionList = ruleVerify.expressionList;
            ViewModel.AskDataList = ruleVerify.AskDataList;
            ViewModel.VerifyList = rule.ruleVerifyList;
            ShowNewRuleVerifyEditor(RuleVerifyWindowTitleType.RuleVerifyWindowTitleTypeSaveAs);
        }

        /// <summary>
        /// Makes one service call per verify that is not yet stopped, passing its stopDate and
        /// setting the flag locally first. Verifies already stopped are skipped, so a repeated call
        /// sends nothing for them.
        /// </summary>
        public void StopRuleVerify(IBusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            foreach (var rule in ruleVerifyList.list)
            {
                if (!rule.isStop)
                {
                    rule.isStop = true;
                    ruleService.DisableRuleVerify(rule.verifyId, rule.stopDate);
                }
            }
        }

        /// <summary>
        /// Starting a verify also enables its rule, with the rule enabled before the verify. A
        /// verify that is not stopped is left alone.
        /// </summary>
        public void StartRuleVerify(RuleVerify ruleVerify)
        {
            if (ruleVerify.isStop)
            {
                ruleVerify.isStop = false;
                ruleService.EnableRule(ruleVerify.ruleId);
                ruleService.EnableRuleVerify(ruleVerify.verifyId);
            }
        }

        /// <summary>
        /// Once isNeedDown is set, later calls do nothing. CheckDownState and the Modify routing
        /// then treat the verify as undeletable and read-only.
        /// </summary>
        public void DownRuleVerify(RuleVerify ruleVerify)
        {
            if (!ruleVerify.isNeedDown)
            {
                ruleVerify.isNeedDown = true;
                ruleService.DownRuleVerify(ruleVerify);
            }
        }

        public BusinessDataSetObject<VerifyValueSign> GetVerifyValueSignList(RuleVerify ruleVerify)
        {
            return (BusinessDataSetObject<VerifyValueSign>)ruleService.GetVerifyValueSignList(ruleVerify);
        }

        /// <summary>
        /// Builds a required ask data with a new id and an empty name for the current verify.
        /// AddAskData_Closed adds it to AskDataList only when the dialog returns true.
        /// </summary>
        public void AddAskData()
        {
            VerifyAskDataView dataView = new VerifyAskDataView();
            AskData askData = new AskData();
            askData.askDataId = Guid.GuidMaker.NewGuid();
            askData.verifyId = ViewModel.CurrentEditRuleVerify.verifyId;
            askData.dataName = string.Empty;
            askData.isNeed = true;
            ViewModel.CurrentVerifyAskData = askData;
            dataView.DataContext = ViewModel;
            dataView.ShowDialog(AddAskData_Closed, RuleEditState.Add, ViewModel.CurrentVerifyAskData, ViewModel.AskDataList);
        }

        /// <summary>
        /// Edits the ask data in place; EditAskData_Closed either keeps the change or rolls it back
        /// with CancelUpdate.
        /// </summary>
        public void ModifyAskData(RuleVerify ruleVerify, AskData verifyAskData)
        {
            VerifyAskDataView dataView = new VerifyAskDataView();
            ViewModel.CurrentVerifyAskData = verifyAskData;
            ViewModel.CurrentVerifyAskData.Edit();
            dataView.DataContext = ViewModel;
            dataView.ShowDialog(EditAskData_Closed, RuleEditState.Modify, verifyAskData, ViewModel.AskDataList);
        }

        /// <summary>
        /// The ask data must be in AskDataList, because its index is used directly for removal.
        /// </summary>
        public void DeleteAskData(RuleVerify ruleVerify, AskData verifyAskData)
        {
            ViewModel.AskDataList.list.RemoveAt(ViewModel.AskDataList.list.IndexOf(verifyAskData));
        }

        public void DownVerifyList(BusinessDataSetObject<RuleVerify> verifyList)
        {
            ruleService.DownVerifyList(verifyList);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Matches by verifyId rather than by reference, since the tree node's data may be a
        /// different object than the one in the rule's list; only the first match is removed.
        /// </summary>
        private void DeleteNode(RuleVerify ruleVerify)
        {
            foreach (var verify in (ViewModel.CurrentTreeNodeInfo.nodeData as PrileVex.AM.Models.Rule.Rule).ruleVerifyList.list)
            {
                if (ruleVerify.verifyId.Equals(verify.verifyId))
                {
                    (ViewModel.CurrentTreeNodeInfo.nodeData as PrileVex.AM.Models.Rule.Rule).ruleVerifyList.list.Remove(verify);
                    break;
                }
            }
        }

        /// <summary>
        /// Looks the verify up by reference. If it is not in VerifyList, only CurrentEditRuleVerify
        /// is cleared.
        /// </summary>
        private void DeleteVerifyData(RuleVerify ruleVerify)
        {
            ViewModel.CurrentEditRuleVerify = null;
            int index = ViewModel.VerifyList.list.IndexOf(ruleVerify);
            if (index >= 0)
            {
                ViewModel.VerifyList.list.RemoveAt(index);
            }
        }

        /// <summary>
        /// A null DialogResult counts as cancel. On OK the verify is set to Deleted unless it is
        /// New, which is the state ModifyRuleVerify's close callback checks before saving.
        /// </summary>
        private void EditAskData_Closed(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult ?? false)
            {
                if (ViewModel.CurrentEditRuleVerify.bod.state != BOState.New)
                    ViewModel.CurrentEditRuleVerify.bod.state = BOState.Deleted;
            }
            else
            {
                ViewModel.CurrentVerifyAskData.CancelUpdate();
            }
        }

        /*显示新增的稽核编辑界面
         */
        private void ShowNewRuleVerifyEditor(RuleVerifyWindowTitleType titleType)
        {
            string title;
            switch (titleType)
            {
                case RuleVerifyWindowTitleType.RuleVerifyWindowTitleTypeAdd:
                    title = "新增稽核方法";
                    break;
                case RuleVerifyWindowTitleType.RuleVerifyWindowTitleTypeModify:
                    title = "修改稽核方法";
                    break;
                case RuleVerifyWindowTitleType.RuleVerifyWindowTitleTypeSaveAs:
                    title = "复制稽核方法";
                    break;
                default:
                    title = "查看稽核方法";
                    break;
            }
            // Unlike ModifyRuleVerify, the view's WindowType is left at its default here.
            var formView = new RuleVerifyView(this);
            Dialogs.ShowModelDialog(formView, title, (object e, WindowClosedEventArgs o) =>
            {
                // Main form is decided when the dialog closes, from whatever tree node is current
                // at that moment.
                bool isModifyInMainForm = ViewModel.CurrentTreeNodeInfo.nodeData is PrileVex.AM.Models.Rule.Rule;

                if (formView.IsClickOk)
                {
                    if (isModifyInMainForm)
                    {
                        // In the main form, the verify is saved to the server, its change log
                        // merged, and a new child node appended to the current tree node. The
                        // node's parent is set only when MakeTreeNodeInfo left it null.
                        ruleService.SaveRuleVerify(ViewModel.CurrentEditRuleVerify);
                        ViewModel.CurrentEditRuleVerify.MergeChangeLog();

                        TreeNodeInfo node = TreeHelper.MakeTreeNodeInfo(ViewModel.CurrentEditRuleVerify);
                        ViewModel.CurrentTreeNodeInfo.childNodeList.list.Add(node);

                        if (node.Parent == null)
                        {
                            node.Parent = ViewModel.CurrentTreeNodeInfo;
                        }
                    }
                    else
                    {
                        // Outside the main form, the rule is marked Deleted unless it is New, and
                        // the verify takes the final state given by StateManager.
                        if (ViewModel.CurrentEditRule.bod.state != BOState.New)
                            ViewModel.CurrentEditRule.bod.state = BOState.Deleted;

                        int state = StateManager.GetFinalState(ViewModel.CurrentEditRule, ViewModel.CurrentEditRuleVerify);
                        ViewModel.CurrentEditRuleVerify.bod.state = state;
                    }


                    // In both branches the verify is appended to VerifyList before completeHandler
                    // runs.
                    ViewModel.VerifyList.list.Add(ViewModel.CurrentEditRuleVerify);

                    if (completeHandler != null)
                    {
                        completeHandler(null);
                    }
                }
                else
                {
                    ViewModel.CurrentEditRuleVerify.CancelUpdate();
                }
            }, null, new Size(600, 540));
        }

        /// <summary>
        /// A null or false DialogResult discards the new ask data.
        /// </summary>
        private void AddAskData_Closed(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult ?? false)
            {
                ViewModel.AskDataList.list.Add(ViewModel.CurrentVerifyAskData);
            }
        }

        /// <summary>
        /// Used by the view and modify dialogs; the add and copy dialog uses a taller 600x540.
        /// </summary>
        private Size getSize()
        {
            return new Size(600, 480);
        }

        /// <summary>
        /// 保存稽核方法
        /// </summary>
        private void SaveRuleVerify(bool isModifyInMainForm, int ruleState)
        {
            if (isModifyInMainForm)
            {
                ruleService.SaveRuleVerify(ViewModel.CurrentEditRuleVerify);
                ViewModel.CurrentEditRuleVerify.MergeChangeLog();

                PrileVex.RIA.Base.BO.BusinessObjectVisitor.Eventer.afterSetValue(ViewModel.CurrentEditRuleVerify, "imageSource", null);
                UpdateOrRemoveCurrentTreeNode(TreeHelper.MakeTreeNodeInfo(ViewModel.CurrentEditRuleVerify), false);
            }
            else
            {
                if (ViewModel.CurrentEditRule.bod.state != BOState.New)
                    ViewModel.CurrentEditRule.bod.state = BOState.Deleted;

                ViewModel.CurrentEditRuleVerify.bod.state = ruleState;
            }
        }

        //检查下发状态
        private bool CheckDownState(RuleVerify ruleVerify)
        {
            bool isDown = false;
            if (ruleVerify.isNeedDown || ruleVerify.isAlreadyDown)
            {
                isDown = true;
                if (SystemContextProxy.Instance.IsFirstDataCenter)
                    Dialogs.Prompt("稽核方法已下发,不能删除。");
                else
                    Dialogs.Prompt("上级下发的稽核方法,不可删除。");
            }
            return isDown;
        }

        //补充部分属性信息
        private void SetVerifyInfo(RuleVerify verify)
        {
            if (verify.AskDataList.list.Count == 0)
            {
                verify.AskDataList = ruleService.GetAskDataListByVerifyID(verify.verifyId);
            }
            if (verify.verifyValueSignList.list.Count == 0)
            {
                verify.verifyValueSignList = GetVerifyValueSignList(verify);
                verify.verifyValueSignList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(VerifyValueSign));//赋值metaList
                foreach (VerifyValueSign sign in verify.verifyValueSignList.list)
                {
                    sign.bod.state = PrileVex.RIA.Base.BO.BOState.New;
                }
            }

        }

        //判断二者是否相等
        private bool IsFoundNode(TreeNodeInfo srcNode, TreeNodeInfo dstNode)
        {
            if (dstNode.nodeData is PrileVex.AM.Models.Rule.Rule)
            {
                return (srcNode.nodeData as PrileVex.AM.Models.Rule.Rule).ruleId.Equals((dstNode.nodeData as PrileVex.AM.Models.Rule.Rule).ruleId);
            }
            else if (dstNode.nodeData is RuleVerify)
            {
                return (srcNode.nodeData as RuleVerify).verifyId.Equals((dstNode.nodeData as RuleVerify).verifyId);
            }
            return false;
        }


        /// <summary>
        /// Returns true only when the rule's xtdwId equals the current unit code; otherwise it
        /// prompts and returns false.
        /// </summary>
        private bool IsShareRule(PrileVex.AM.Models.Rule.Rule rule)
        {
            if (rule.xtdwId != AppServices.Instance.SystemContext.GetUnitCode())
            {
                Dialogs.Prompt("共享的规则下不允许新增或复制稽核方法。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 如果该规则是由上级下发的该规则不允许复制稽核方法
        /// </summary>
        private bool IsCanSaveAs(PrileVex.AM.Models.Rule.Rule rule)
        {
            if (rule.compId != SystemContextProxy.Instance.CompId)
            {
                Dialogs.Prompt("一级下发的规则下不允许复制稽核方法。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 给保存参照帐一些字段赋值防止保存时出错
        /// </summary>
        private void AddruleVerifyRelationDetail(RuleVerify ruleVerify)
        {
            foreach (var askdata in ruleVerify.AskDataList.list)
            {
                askdata.askDataId = Guid.GuidMaker.NewGuid();
                askdata.bod.state = BOState.New;
                askdata.verifyId = ruleVerify.verifyId;
            }
            foreach (var verifyValueSign in ruleVerify.verifyValueSignList.list)
            {
                verifyValueSign.verifyValueId = Guid.GuidMaker.NewGuid();
                verifyValueSign.bod.state = BOState.New;
                verifyValueSign.verifyId = ruleVerify.verifyId;
            }
        }

        //判断稽核方法的拥有者
        private bool IsShareVerify(RuleVerify verify)
        {
            if (verify.xtdwId != AppServices.Instance.SystemContext.GetUnitCode())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies only when the source verify's expType is query. The query is fetched by the old
        /// expression id, marked New, and a single new queryExpId is set on both the expression and
        /// the query.
        /// </summary>
        private void ListCheckNewValue(RuleVerify theRuleVerify, Expression exp, String tempexpId)
        {
            if (theRuleVerify.expType == (int)ExpType.ExpTypeQuery)
            {
                exp.queryOfExp = queryExpService.GetQueryExpByExpId(tempexpId);
                exp.queryOfExp.bod.state = BOState.New;
                exp.queryExpId = Guid.GuidMaker.NewGuid();
                exp.queryOfExp.queryExpId = exp.queryExpId;
            }
        }
        #endregion 私有方法
    }
}
