/*
 * Runs the audit-rule maintenance screens. It loads the rule and verify tree and the rule lists
 * into the shared IRuleViewModel, opens RuleEditView dialogs to add, copy, modify or view a rule,
 * and writes accepted edits through IRuleService. Add and copy build a rule marked NEW and go
 * through ShowNewRuleEditor and ApplyAddChange; modify marks the rule UPDATE after Edit() and goes
 * through ApplyModifyChange. The fields addRuleComplete, freshGridComplete and sSourceCatalogId
 * carry the caller's callbacks and the rule's starting catalog from the opening call to the
 * dialog's close handler, and each opening call overwrites them. Referencing rules from another
 * data center clones each rule, gives it and its children new GUIDs and NEW state, and gathers the
 * schemes, ranges and reference samples they use into ViewModel lists that SaveRefRule then
 * stores.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.EventHandlerClass;
using PrileVex.AM.Common.Guid;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.Models;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.External;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Project;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Reference.Controller;
using PrileVex.AM.Reference.View;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.ruleService.Helper;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Buffer;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.Portal.Services.AppServices;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.RIA.Base.Collection;
using PrileVex.RIA.Base.Collection.Generic;
using PrileVex.RIA.Base.Util.BaseType;

namespace PrileVex.AM.Rule.Controller
{
    /// <summary>
    /// 稽核规则基础资料维护Controller
    /// </summary>
    public class RuleController : ControlBase, IRuleController
    {
        /// <summary>
        /// Service proxies are created in the constructor. queryExpService is read only by
        /// InitExpressionList, when a copied verify holds query expressions.
        /// </summary>
        private readonly IQueryExpService queryExpService;
        private IRuleService ruleService;
        private IExternalService externalService;
        private IQuerySchemeSetService querySchemeService;
        private IMiscService miscService;
        private IProjectService projectService;
        /// <summary>
        /// Callback run after an add is applied. After a modify, it runs only when the rule's
        /// catalog id differs from sSourceCatalogId.
        /// </summary>
        private OnComplete addRuleComplete;
        /// <summary>
        /// Callback run after a modify that left the rule in the catalog it was opened in.
        /// </summary>
        private OnComplete freshGridComplete;
        /// <summary>
        /// Catalog id the rule had when the modify dialog opened, or the catalog of the rule
        /// ApplyChange last saved. The close handler compares it with the rule's current catalog id
        /// to choose between the two callbacks.
        /// </summary>
        private string sSourceCatalogId;
        /// <summary>
        /// Backing field for ViewModel. Nearly every method reads or writes this view model, so it
        /// must be set before they are called.
        /// </summary>
        private IRuleViewModel hb;

        /// <summary>
        /// 初始化
        /// </summary>
        public RuleController()
        {
            // Each controller creates its own proxy instances. This includes the extra controllers
            // SeeRule builds.
            this.ruleService = new RuleService();
            externalService = new ExternalService();
            querySchemeService = new QuerySchemeSetService();
            miscService = new MiscService();
            projectService = new ProjectService();
            queryExpService = new QueryExpService();
        }

        /// <summary>
        /// 稽核规则视图所需的数据模型。
        /// </summary>
        public IRuleViewModel ViewModel
        {
            get
            {
                return hb;
            }

            set
            {
                hb = value;
            }
        }

        /// <summary>
        /// 稽核公式视图Controller接口
        /// </summary>
        public IVerifyController VerifyController { get; set; }

        /// <summary>
        /// 取条件表达式视图Controller接口
        /// </summary>
        public IExpController ExpController { get; set; }

        #region Inherit

        /// <summary>
        /// IControlBase
        /// </summary>
        /// <param name="onComplete"></param>
        public override void LoadBusinessObject(OnComplete onComplete)
        {
            // Loads the full rule and verify tree into TreeNodeInfoList with one service call.
            // GetCatalogTreeNodeInfoByRule reads element 0 of that list, so this must run before
            // it.
            ViewModel.TreeNodeInfoList = ruleService.GetRuleVerifyFullTree();
        }

        /// <summary>
        /// IControlBase
        /// </summary>
        public override void SaveBusinessObject()
        {
        }
        #endregion

        #region  //稽核规则维护

        /// <summary>
        /// 查询稽核规则列表
        /// </summary>
        /// <param name="catalogId">规则目录</param>
        public void LoadRuleList(string catalogId)
        {
            // Replaces RuleList with the rules of a single catalog id.
            ViewModel.RuleList = this.ruleService.GetRuleList(catalogId);
        }

        /// <summary>
        /// Acts only on the root node, meaning a node with no nodeData. It merges the rules of the
        /// root's direct RuleCatalog children into RuleList. Example: two child catalogs holding 3
        /// and 2 rules leave RuleList with 5 rules. Any other node only gets a prompt.
        /// </summary>
        public void LoadRuleList(TreeNodeInfo rootNode)
        {
            if (rootNode.nodeData == null)
            {
                ////查询分公司下所有规则时应先清空再查询
                if (ViewModel.RuleList != null)
                {
                    ViewModel.RuleList.list.Clear();
                }
                else
                {
                    ViewModel.RuleList = new BusinessDataSetObject<Models.Rule.Rule>();
                }

                // Only direct children are visited. Rules in catalogs nested deeper are not added
                // by this loop.
                foreach (TreeNodeInfo info in rootNode.childNodeList.list)
                {
                    if (info.nodeData is RuleCatalog)
                    {
                        IBusinessDataSetObject<Models.Rule.Rule> list = ruleService.GetRuleList(info.nodeData as RuleCatalog);
                        foreach (Models.Rule.Rule rule in list.list)
                        {
                            ViewModel.RuleList.list.Add(rule);
                        }
                    }
                }
            }
            else
            {
                Dialogs.Prompt("请选择根节点。");
            }
        }

        /// <summary>
        /// 查询第一棵稽核规则树指定数据进指定数据中心的稽核规则树
        /// </summary>
        /// <param name="serverUrl"></param>
        public void LoadDataCenterRuleTree(string serverUrl)
        {
            // Reads the tree from the data center at serverUrl into CurDataCenterTreeNodeInfo. The
            // local TreeNodeInfoList is left as it is.
            ViewModel.CurDataCenterTreeNodeInfo = ruleService.GetRuleVerifyFullTree(serverUrl);
        }

        /// <summary>
        /// 增加稽核规则
        /// </summary>
        /// <param name="ruleCatalog">父目录</param>
        /// <param name="ruleAddCompleted"></param>
        public void AddRule(RuleCatalog ruleCatalog, OnComplete ruleAddCompleted)
        {
            // Stored for the close handler in ShowNewRuleEditor, which runs it after
            // ApplyAddChange.
            this.addRuleComplete = ruleAddCompleted;

            // The new rule gets a fresh GUID and the number from GetMaxRuleNO. Its stop and
            // download flags start false and isSee starts true. The company and data center are
            // copied from the parent catalog.
            Models.Rule.Rule rule = Models.Rule.Rule.GetNewInstance();
            rule.ruleId = GuidMaker.NewGuid();
            rule.ruleCatalogId = ruleCatalog.catalogId;
            rule.CatalogName = ruleCatalog.catalogName;
            rule.ruleNo = ruleService.GetMaxRuleNO();
            rule.validSign = false;
            rule.isAlreadyDown = false;
            rule.isNeedDown = false;
            rule.isStop = false;
            rule.isSee = true;
            rule.compId = ruleCatalog.compId;
            rule.dataCenter = ruleCatalog.dataCenter;

            ViewModel.CurrentEditRule = rule;
            // The NEW state is what sends ApplyAddChange and ApplyChange down the insert path.
            ViewModel.CurrentEditRule.bod.state = (int)BOSTATUS.NEW;

            // Points the verify views at this rule's verify list.
            ViewModel.VerifyList = rule.ruleVerifyList;
            this.ShowNewRuleEditor(Common.Enum.RuleWindowTitleType.AddWindow);
        }

        /// <summary>
        /// 修改稽核规则
        /// </summary>
        /// <param name="rule">稽核规则</param>
        /// <param name="completeEvent">执行完之后调用的代理</param>
        public void ModifyRule(Models.Rule.Rule rule, OnComplete completeEvent)
        {
            // A null rule only produces a prompt. Otherwise both callbacks get the same delegate,
            // so it runs after the save whether or not the catalog changed.
            if (rule == null)
            {
                Dialogs.Prompt("请选择稽核规则。");
            }
            else
            {
                this.addRuleComplete = completeEvent;
                this.freshGridComplete = completeEvent;
                this.ModifyRule(rule, 1);
            }
        }

        /// <summary>
        /// 修改稽核规则
        /// 修改保存后，如果稽核规则从一个目录被修改到另外一个目录时，需要刷新稽核规则目录视图
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="catalogChangedEvent">上层目录改变后，发生的事件</param>
        /// <param name="completeEvent">同一目录改变后，发生的事件</param>
        public void ModifyRule(Models.Rule.Rule rule, OnComplete catalogChangedEvent, OnComplete completeEvent)
        {
            // Same checks as the two-argument overload, but a catalog change runs
            // catalogChangedEvent and an unchanged catalog runs completeEvent.
            if (rule == null)
            {
                Dialogs.Prompt("请选择稽核规则。");
            }
            else
            {
                this.addRuleComplete = catalogChangedEvent;
                this.freshGridComplete = completeEvent;
                this.ModifyRule(rule, 1);
            }
        }

        /// <summary>
        /// 修改稽核规则
        /// </summary>
        /// <param name="rule">待修改的稽核规则</param>
        /// <param name="mode"></param>
        public void ModifyRule(Models.Rule.Rule rule, int mode)
        {
            // Picks the window. In the first data center, a stopped rule opens read-only through
            // SeeRule, a rule that is pending or already downloaded opens as SeeDown, and any
            // other rule opens as Manager. Elsewhere, a rule with any of those flags, or one whose
            // xtdwId differs from the current unit code, opens read-only.
            if (SystemContextProxy.Instance.IsFirstDataCenter)
            {
                if (rule.isStop)
                {
                    // SeeRule reloads the rule by id in a separate controller. The callbacks
                    // stored on this controller are not used by that window.
                    this.SeeRule(rule.ruleId);
                }
                else if (rule.isNeedDown || rule.isAlreadyDown)
                {
                    this.ModifyRule(rule, mode, RuleEditView.RuleEditViewWindowType.SeeDown);
                }
                else
                {
                    this.ModifyRule(rule, mode, RuleEditView.RuleEditViewWindowType.Manager);
                }
            }
            else
            {
                if (rule.isNeedDown
                    || rule.isAlreadyDown
                    || rule.isStop
                    || rule.xtdwId != AppServices.Instance.SystemContext.GetUnitCode())
                {
                    this.SeeRule(rule.ruleId);
                }
                else
                {
                    this.ModifyRule(rule, mode, RuleEditView.RuleEditViewWindowType.Manager);
                }
            }
        }

        /// <summary>
        /// 查看稽核规则
        /// </summary>
        /// <param name="ruleID">待查的的稽核规则ID</param>
        public void SeeRule(string ruleID)
        {
            // Takes a fresh copy from the service. It then builds a separate rule, verify and
            // expression controller trio that shares one new RuleViewModel, so the view-only
            // window does not touch this controller's view model.
            PrileVex.AM.Models.Rule.Rule rule = this.ruleService.GetRule(ruleID);
            IRuleViewModel ruleViewModel = new RuleViewModel();
            IRuleController ruleController = new RuleController();
            ruleController.ViewModel = ruleViewModel;
            IVerifyController verifyController = new VerifyController();
            verifyController.ViewModel = ruleViewModel;
            IExpController expController = new ExpController();
            expController.ViewModel = ruleViewModel;
            ruleController.VerifyController = verifyController;
            ruleController.ExpController = expController;
            ruleController.VerifyController.ViewModel = ruleViewModel;
            ruleController.ExpController.ViewModel = ruleViewModel;
            // Passes null as the callback. The tree is assigned before the call returns, so
            // GetRuleDetail can write to CurrentTreeNodeInfo next.
            ruleController.LoadBusinessObject(null);
            // Unless the rule id is already cached, this loads the rule's verify list and makes
            // the rule the current tree node's data.
            rule = ruleController.GetRuleDetail(rule);
            ruleController.ModifyRule(rule, 1, RuleEditView.RuleEditViewWindowType.See);
        }

        /// <summary>
        /// 修改，查看稽核规则
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="mode"></param>
        /// <param name="windowType"></param>
        public void ModifyRule(Models.Rule.Rule rule, int mode, RuleEditView.RuleEditViewWindowType windowType)
        {
            // Fills CatalogName from the service when the rule arrives without one.
            if (string.IsNullOrEmpty(rule.CatalogName))
            {
                rule.CatalogName = this.GetCatalogNameById(rule.ruleCatalogId);
            }
            ViewModel.CurrentEditRule = rule;
            // Edit() must come before the state is set to UPDATE so that Cancel can restore the
            // values the rule and its verify list had before editing.
            ViewModel.CurrentEditRule.Edit();
            ViewModel.CurrentEditRule.ruleVerifyList.Edit();
            ViewModel.CurrentEditRule.bod.state = (int)BOSTATUS.UPDATE;

            // Points the verify views at the rule being edited.
            ViewModel.VerifyList = rule.ruleVerifyList;
            RuleEditView ruleEditorView = new RuleEditView(this);
            ruleEditorView.WindowType = windowType;
            // Runs after OK. ApplyModifyChange saves ViewModel.CurrentEditRule. A queued step then
            // picks the callback: if the rule was opened in catalog A and saved in B,
            // addRuleComplete runs; if it stayed in A, or addRuleComplete is null,
            // freshGridComplete runs. Debug messages log the elapsed milliseconds.
            Action applyChange = () =>
            {
                Dialogs.Debug("开始调试!");
                System.DateTime beginTime = System.DateTime.Now;
                this.ApplyModifyChange(rule);
                // The callback choice is queued on the view's dispatcher, so it runs after the
                // save has returned.
                ruleEditorView.Dispatcher.BeginInvoke(
                    () =>
                    {
                        double milliseconds = (System.DateTime.Now - beginTime).TotalMilliseconds;
                        Dialogs.Debug("ApplyModifyChange :" + milliseconds.ToString());
                        beginTime = System.DateTime.Now;
                        if (this.addRuleComplete != null
                           && this.sSourceCatalogId != rule.ruleCatalogId)
                        {
                            this.addRuleComplete(null);
                        }
                        else if (this.freshGridComplete != null)
                        {
                            this.freshGridComplete(null);
                        }
                        // A second queued item logs the time from the callback choice until this
                        // item runs.
                        ruleEditorView.Dispatcher.BeginInvoke(
                            () =>
                            {
                                milliseconds = (System.DateTime.Now - beginTime).TotalMilliseconds;
                                Dialogs.Debug("fresh :" + milliseconds.ToString());
                            });
                    });
            };

            string title = "修改稽核规则";
            // The literal above is replaced at once. setRuleWindowTitle chooses between modify and
            // view from the rule's flags, and a See window always gets the view title.
            title = this.setRuleWindowTitle(rule);

            if (RuleEditView.RuleEditViewWindowType.See == windowType)
            {
                title = "查看稽核规则";
            }
            // Recorded before the dialog opens, so applyChange can tell whether the user moved the
            // rule to another catalog.
            this.sSourceCatalogId = rule.ruleCatalogId;
            Size size = new Size(620, 490);
            Dialogs.ShowModelDialog(ruleEditorView, title, delegate(object sender, WindowClosedEventArgs e)
            {
                if (ruleEditorView.IsClickOk)
                {
                    // The save is queued on the dispatcher instead of running inside the close
                    // handler.
                    ruleEditorView.Dispatcher.BeginInvoke(applyChange);
                }
                else
                {
                    // A cancelled dialog rolls back the edits started by Edit() on the current
                    // rule and its verify list. However the window was closed, the context goes
                    // back to this data center, as 关闭 does.
                    ViewModel.CurrentEditRule.ruleVerifyList.CancelUpdate();
                    ViewModel.CurrentEditRule.CancelUpdate();
                    SystemContextProxy.Instance.RevertContext();
                }
            }, size: size);
        }

        /// <summary>
        /// 删除稽核规则
        /// </summary>
        public void DeleteRule(Models.Rule.Rule rule)
        {
            // An empty message means the delete succeeded. With a non-empty message the user is
            // told why and the local lists and tree are left as they are.
            string errorMsg = ruleService.DeleteRule(rule);
            if (errorMsg.Length > 0)
            {
                Dialogs.Prompt("无法删除稽核规则：\n" + errorMsg);
            }
            else
            {
                this.ViewModel.CurrentEditRule = null;

                // Removes the first rule with the same id. The break right after RemoveAt ends the
                // foreach before it would step through the changed list.
                foreach (Models.Rule.Rule refRule in ViewModel.RuleList.list)
                {
                    if (refRule.ruleId.Equals(rule.ruleId))
                    {
                        ViewModel.RuleList.list.RemoveAt(ViewModel.RuleList.list.IndexOf(refRule));
                        break;
                    }
                }
                // Hands the deleted rule's node to the verify controller with true.
                // ApplyModifyChange uses false for the same call after a save.
                this.VerifyController.UpdateOrRemoveCurrentTreeNode(TreeHelper.MakeTreeNodeInfo((AbstractBusinessObject)rule), true);
            }
        }

        /// <summary>
        /// 另存为稽核规则
        /// </summary>
        /// <param name="ruleCatalog"></param>
        /// <param name="theRule"></param>
        /// <param name="completed"></param>
        public void SaveAsRule(RuleCatalog ruleCatalog, Models.Rule.Rule theRule, OnComplete completed)
        {
            // Copies theRule as a new unsaved rule in ruleCatalog, owned by the current unit and
            // company. Nothing is stored until the user clicks OK in the editor. addRuleComplete
            // then runs after ApplyAddChange.
            this.addRuleComplete = completed;

            var newRule = (Models.Rule.Rule)theRule.Clone();
            newRule.ruleCatalogId = ruleCatalog.catalogId;
            newRule.CatalogName = this.GetCatalogNameById(newRule.ruleCatalogId);
            newRule.ruleId = GuidMaker.NewGuid();
            newRule.ruleNo = ruleService.GetMaxRuleNO();
            newRule.isStop = false;
            newRule.isAlreadyDown = false;
            newRule.isNeedDown = false;
            newRule.xtdwId = AppServices.Instance.SystemContext.GetUnitCode();
            newRule.isShare = PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter;
            newRule.compId = PrileVex.AM.Common.Context.SystemContextProxy.Instance.CompId;

            // Must come before SaveAsVerifyOfRule, which loops over ruleVerifyList.list and the
            // expression lists below it. Null lists are replaced with empty ones first.
            this.initRuleBeforeSaveAs(newRule);
            this.SaveAsVerifyOfRule(newRule);
            // Outside the first data center, verifies marked expInvisible are left out of the
            // copy.
            RefreshVerifyListOfRuleForExpInvisible(newRule);

            // Loads the audit gist by its ids when the clone has none.
            if (null == newRule.auditGistInfo)
            {
                newRule.auditGistInfo = new AuditGistController().GetAuditGistInfo(
                    newRule.gistId, 
                    newRule.auditGistLobId);
            }
            if (null != newRule.auditGistInfo)
            {
                // The copy takes gistId and auditGistLobId from the instance CreateInstance
                // returns, not the ids cloned from the source.
                newRule.auditGistInfo = newRule.auditGistInfo.CreateInstance();
                newRule.gistId = newRule.auditGistInfo.gistId;
                newRule.auditGistLobId = newRule.auditGistInfo.auditGistLobId;             
            }

            newRule.bod.state = (int)BOSTATUS.NEW;
            ViewModel.CurrentEditRule = newRule;
            ViewModel.VerifyList = newRule.ruleVerifyList;
            this.ShowNewRuleEditor(Common.Enum.RuleWindowTitleType.SaveAsNewWindow);
        }

        /// <summary>
        /// 取引用目录对象
        /// </summary>
        /// <returns>返回引用目录对象</returns>
        public ReferenceCatalog GetRefCatalog()
        {
            // A catalog with a blank or whitespace id counts as not found. In that case a NEW
            // catalog named 引用 with levelCode "999" is created and saved, and it is returned in
            // place of the lookup result.
            string refName = "引用";
            ReferenceCatalog refCatalog = ruleService.GetReferenceCatalogByName(refName);

            string refCatalogId = refCatalog.catalogId;

            if ((null == refCatalogId)
                || refCatalogId.Trim().Equals(string.Empty))
            {
                refCatalog = new ReferenceCatalog();
                refCatalog.bod.state = (int)BOSTATUS.NEW;
                refCatalog.catalogId = GuidMaker.NewGuid();
                refCatalog.catalogName = refName;
                refCatalog.levelCode = "999";
                ruleService.SaveReferenceCatalog(refCatalog);
            }

            return refCatalog;
        }

        /// <summary>
        /// 取方案目录对象
        /// </summary>
        /// <returns>返回方案目录对象</returns>
        public SchemeCatalog GetSchemeCatalog()
        {
            // Same find-or-create steps as GetRefCatalog, for the scheme catalog. It is looked up
            // through querySchemeService but saved through ruleService.
            string refName = "引用";
            SchemeCatalog refCatalog = querySchemeService.GetSchemeCatalogByName(refName);

            string refCatalogId = refCatalog.catalogId;

            if ((null == refCatalogId)
                || refCatalogId.Trim().Equals(string.Empty))
            {
                refCatalog = new SchemeCatalog();

                refCatalog.bod.state = (int)BOSTATUS.NEW;
                refCatalog.catalogId = GuidMaker.NewGuid();
                refCatalog.catalogName = refName;
                refCatalog.levelCode = "999";
                ruleService.SaveSchemeCatalog(refCatalog);
            }

            return refCatalog;
        }

        /// <summary>
        /// 保存引用的规则
        /// </summary>
        /// <param name="ruleCatalog">保存引用规则的目录</param>
        /// <param name="ruleList">引用的规则</param>
        public IBusinessDataSetObject<Models.Rule.Rule> SaveRefRule(RuleCatalog ruleCatalog, IBusinessDataSetObject<Models.Rule.Rule> ruleList)
        {
            // Both reference catalogs are resolved once, before the loop. For each rule,
            // SaveReferRule fills RefApplyRangeList, RefReferenceList and RefQuerySchemeList.
            // Ranges, reference samples and schemes are then saved before the rule that uses them,
            // and the list of new rules is returned.
            var saveList = new BusinessDataSetObject<Models.Rule.Rule>();

            ////保存引用目录并获取对象
            var refRuleCatalog = this.GetRefCatalog();
            ////保存引用方案目录并获取对象
            var refQuerySchemeCatalog = this.GetSchemeCatalog();

            // Address of the source data center. Child objects are read from there.
            string serverUrl = this.ViewModel.CurDataCenter.appServer;

            foreach (Models.Rule.Rule curRule in ruleList.list)
            {
                // The new rule is placed under ViewModel.CurrentTreeNodeCatalog.
                Models.Rule.Rule newRule = this.SaveReferRule(ViewModel.CurrentTreeNodeCatalog, curRule);

                ////保存适用范围
                if (null != ViewModel.RefApplyRangeList)
                {
                    this.SaveRefApplyRange(ViewModel.RefApplyRangeList);
                    // Cleared after saving, so the next rule's ranges are not submitted twice.
                    ViewModel.RefApplyRangeList.list.Clear();
                }

                ////保存引用表样
                IBusinessDataSetObject<Models.Rule.Reference> referenceList = ViewModel.RefReferenceList;
                // RefReferenceList and RefQuerySchemeList are not cleared in this loop, so later
                // rules pass earlier items again. The existence checks in SaveRefReference and
                // SaveRefQueryScheme skip items already stored.
                if ((null != referenceList)
                    && (null != referenceList.list))
                {
                    this.SaveRefReference(serverUrl, refRuleCatalog, referenceList);
                }

                IBusinessDataSetObject<QueryScheme> querySchemeList = ViewModel.RefQuerySchemeList;
                if ((null != querySchemeList)
                    && (null != querySchemeList.list))
                {
                    this.SaveRefQueryScheme(refQuerySchemeCatalog, querySchemeList);
                }

                ////保存规则
                this.ruleService.SaveRule(newRule);
                saveList.list.Add(newRule);
            }
            return saveList;
        }

        /// <summary>
        /// 保存引用的规则
        /// </summary>
        /// <param name="ruleCatalog"></param>
        /// <param name="theRule"></param>
        public Models.Rule.Rule SaveReferRule(RuleCatalog ruleCatalog, Models.Rule.Rule theRule)
        {
            // Builds an unsaved local copy of a rule from the source data center. The verify list
            // is reloaded from that server, and the rule gets a new id, the next rule number,
            // cleared flags and NEW state.
            var newRule = (Models.Rule.Rule)theRule.Clone();
            string serverUrl = this.ViewModel.CurDataCenter.appServer;
            ////重新加载规则验证
            newRule.ruleVerifyList = (BusinessDataSetObject<RuleVerify>)ruleService.GetRuleVerifyList(serverUrl, newRule, false);
            newRule.ruleCatalogId = ruleCatalog.catalogId;
            newRule.ruleId = GuidMaker.NewGuid();
            newRule.ruleNo = ruleService.GetMaxRuleNO();
            newRule.isStop = false;
            newRule.isAlreadyDown = false;
            newRule.isNeedDown = false;
            newRule.bod.state = (int)BOSTATUS.NEW;

            // The gist is always fetched again from the source server. The copy then takes the ids
            // of the instance CreateInstance returns.
            newRule.auditGistInfo = new AuditGistController().GetAuditGistInfo(
                serverUrl,
                newRule.gistId, 
                newRule.auditGistLobId);
            if(null != newRule.auditGistInfo)
            {
                if (null != newRule.auditGistInfo)
                {
                    newRule.auditGistInfo = newRule.auditGistInfo.CreateInstance();
                    newRule.gistId = newRule.auditGistInfo.gistId;
                    newRule.auditGistLobId = newRule.auditGistInfo.auditGistLobId;
                }
            }

            ////重新设置规则验证ID、规则ID
            foreach (RuleVerify ruleVerify in newRule.ruleVerifyList.list)
            {
                ////加载稽核附注
                ruleVerify.verifyValueSignList = (BusinessDataSetObject<VerifyValueSign>)ruleService.GetVerifyValueSignList(serverUrl, ruleVerify);
                ruleVerify.verifyValueSignList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(VerifyValueSign));
                //取得询证数据
                ruleVerify.AskDataList = ruleService.GetAskDataListByVerifyID(serverUrl, ruleVerify.verifyId);
                ruleVerify.expressionList = (BusinessDataSetObject<Models.Rule.Expression>)ruleService.GetExpressionList(serverUrl, ruleVerify, false);
                ruleVerify.verifyId = GuidMaker.NewGuid();
                ruleVerify.bod.state = (int)BOSTATUS.NEW;
                ruleVerify.ruleId = newRule.ruleId;
                ruleVerify.isStop = false;
                ruleVerify.isAlreadyDown = false;
                ruleVerify.isNeedDown = false;
                ruleVerify.expInvisible = false;

                // Each value sign gets its own new id and is relinked to the new verifyId.
                foreach (VerifyValueSign verifyValueSign in ruleVerify.verifyValueSignList.list)
                {
                    verifyValueSign.verifyValueId = GuidMaker.NewGuid();
                    verifyValueSign.bod.state = (int)BOSTATUS.NEW;
                    verifyValueSign.verifyId = ruleVerify.verifyId;
                }

                //数据中心处理询证数据
                foreach (AskData askData in ruleVerify.AskDataList.list)
                {
                    askData.askDataId = GuidMaker.NewGuid();
                    askData.bod.state = (int)BOSTATUS.NEW;
                    askData.verifyId = ruleVerify.verifyId;
                }

                // Runs last, because ApplyExp copies ruleVerify.verifyId into each expression.
                this.ApplyExp(ruleVerify);
            }

            return newRule;
        }

        /// <summary>
        /// 保存引用的表样
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="refCatalog">保存引用表样的目录</param>
        /// <param name="referenceList">引用的表样</param>
        public void SaveRefReference(string serverUrl, ReferenceCatalog refCatalog, IBusinessDataSetObject<Models.Rule.Reference> referenceList)
        {
            // A null or empty list returns at once. References that IsExistReference reports as 1
            // are skipped. Every other one is marked NEW, moved into refCatalog and renamed with
            // the next reference value. For example "Balance" with value 7 becomes "Balance(引用7)".
            // Its value list is then reloaded from serverUrl.
            IObjectList<Models.Rule.Reference> list = referenceList.list;
            if ((null == list)
                || (list.Count <= 0))
            {
                return;
            }

            Map map = new HashMap();

            foreach (Models.Rule.Reference reference in referenceList.list)
            {
                //已经在数据库中存在的稽核表样
                if (ruleService.IsExistReference(reference.referenceId) == 1)
                {
                    continue;
                }

                // NEW makes the save below an insert.
                reference.bod.state = (int)BOSTATUS.NEW;
                ////获得新的表样值
                int refVal = ruleService.GetMaxRefVal();

                ////为表样赋值
                reference.refCatalogId = refCatalog.catalogId;

                //不存在就重新命名
                string name = string.Format("{0}(引用{1})", reference.referenceName, refVal);
                reference.referenceName = name;

                var refValueList =
                    this.ruleService.GetReferenceValueList(serverUrl, reference);
                reference.referenceValueList = (BusinessDataSetObject<ReferenceValue>)refValueList;

                foreach (ReferenceValue value in refValueList.list)
                {
                    value.bod.state = (int)BOSTATUS.NEW;

                    IBusinessDataSetObject<Company> companyList = value.companyList;

                    // Drops any company from the value's list that does not exist locally.
                    this.RefApplyCompany(companyList);

                    ApplyRange refRange = value.applyRange;
                    // Only ranges with a non-blank id are collected. They are saved before this
                    // reference.
                    if ((null != refRange)
                        && (!refRange.rangeId.Trim().Equals(string.Empty)))
                    {
                        ViewModel.RefApplyRangeList.list.Add(refRange);
                    }
                }

                if (null != ViewModel.RefApplyRangeList)
                {
                    this.SaveRefApplyRange(ViewModel.RefApplyRangeList);
                    ViewModel.RefApplyRangeList.list.Clear();
                }

                ruleService.SaveReference(reference);
            }
        }

        /// <summary>
        /// 保存引用过来的适用范围
        /// </summary>
        /// <param name="applyRangeList"></param>
        public void SaveRefApplyRange(IBusinessDataSetObject<ApplyRange> applyRangeList)
        {
            // Walks the list from the end and handles each rangeId once per call. A range missing
            // locally gets the next range value in its description and is inserted. Existing
            // ranges are not changed. Example: [r1, r2, r1] handles r1 at index 2, then r2, and
            // skips r1 at index 0.
            IObjectList<ApplyRange> list = applyRangeList.list;
            if ((null == list)
                || (list.Count <= 0))
            {
                return;
            }

            Map map = new HashMap();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                ApplyRange applyRange = list[i];
                string refId = applyRange.rangeId;
                if (map.ContainsKey(applyRange.rangeId))
                {
                    continue;
                }

                if (!this.ruleService.IsExistApplyRange(refId))
                {
                    int value = this.ruleService.GetMaxApplyRangeValue();
                    applyRange.rangeDes = applyRange.rangeDes + string.Format("(引用{0})", value);
                    applyRange.bod.state = (int)BOSTATUS.NEW;
                    this.ruleService.SaveApplyRange(applyRange);
                }


                map.Add(applyRange.rangeId, applyRange);
            }
        }

        /// <summary>
        /// 用引用的公司对象替换掉本地数据库的公司对象
        /// </summary>
        /// <param name="companyList">规则适用的引用公司列表</param>
        public void RefApplyCompany(IBusinessDataSetObject<Company> companyList)
        {
            // Walks the list backward so RemoveAt(i) never shifts an entry not yet visited. A
            // company is kept only when IsExistCompany returns exactly 1. Later repeats of a kept
            // id are skipped and stay in the list. Example: [A, B, A] with B unknown ends as [A,
            // A].
            if ((null == companyList)
                || (companyList.list.Count <= 0))
            {
                return;
            }

            Map map = new HashMap();
            var list = companyList.list as IObjectList;
            if (null != list)
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    Company item = list[i] as Company;
                    if (map.ContainsKey(item.companyId))
                    {
                        continue;
                    }
                    //如果浏览器上的公司对象在数据库中不存在的话，使用数据中心的公司对象替换之
                    int count = miscService.IsExistCompany(item.companyId);
                    if (count == 1)
                    {
                        map.Add(item.companyId, item);
                    }
                    else
                    {
                        list.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 保存引用过来的方案
        /// </summary>
        /// <param name="schemeCatalog">保存引用查询方案的目录</param>
        /// <param name="querySchemeList">引用过来的查询方案对象</param>
        public void SaveRefQueryScheme(PrileVex.AM.Models.Project.SchemeCatalog schemeCatalog, IBusinessDataSetObject<PrileVex.AM.Models.Project.QueryScheme> querySchemeList)
        {
            // The first pass inserts each scheme the local database lacks, with a "(引用N)" suffix
            // on its name. The second pass looks at each scheme's refSchemeId. Any id not handled
            // in the first pass and missing locally is fetched from the current data center,
            // placed in schemeCatalog and inserted.
            IObjectList list = querySchemeList.list as IObjectList;

            Map map = new HashMap();

            for (int i = list.Count - 1; i >= 0; i--)
            {
                PrileVex.AM.Models.Project.QueryScheme item = list[i] as PrileVex.AM.Models.Project.QueryScheme;
                if (map.ContainsKey(item.querySchemeId))
                {
                    continue;
                }
                if (!querySchemeService.IsExistQueryScheme(item.querySchemeId))
                {
                    //向目录下插入一个查询方案
                    int refVal = querySchemeService.GetMaxSchemeValue();
                    item.schemeName = string.Concat(item.schemeName, string.Format("(引用{0})", refVal));
                    // Saved only once per querySchemeId. The map keeps a repeated id from being
                    // inserted twice.
                    item.bod.state = (int)BOSTATUS.NEW;//为了在数据库中使用insert操作增加这一句
                    querySchemeService.SaveQueryScheme(item);
                }

                map.Add(item.querySchemeId, item);
            }

            for (int i = list.Count - 1; i >= 0; i--)
            {
                PrileVex.AM.Models.Project.QueryScheme item = list[i] as PrileVex.AM.Models.Project.QueryScheme;
                string refId = item.refSchemeId;
                // Blank ids, and ids already handled in either pass, are skipped.
                if (StringUtil.IsEmptyString(refId) || map.ContainsKey(refId))
                {
                    continue;
                }

                if (!querySchemeService.IsExistQueryScheme(refId))
                {
                    string serverUrl = ViewModel.CurDataCenter.appServer;
                    var refItem = querySchemeService.GetQuerySchemeById(serverUrl, refId);
                    refItem.bod.state = (int)BOSTATUS.NEW;
                    refItem.catalogId = schemeCatalog.catalogId;
                    querySchemeService.SaveQueryScheme(refItem);
                    map.Add(refId, refItem);
                }
            }
        }      

        /// <summary>
        /// 应用表达式
        /// </summary>
        /// <param name="ruleVerify"></param>
        public void ApplyExp(RuleVerify ruleVerify)
        {
            // For each expression of a copied verify: relink it to the verify's new id, give it a
            // new expId and clear its flags, and give its audit gist a new id. Then relink its
            // analyse and expression items, collect its scheme and range from the source server
            // for SaveRefRule, and filter its companies.
            var serverUrl = ViewModel.CurDataCenter.appServer;
            foreach (Models.Rule.Expression exp in ruleVerify.expressionList.list)
            {
                exp.verifyId = ruleVerify.verifyId;
                // The new expId is assigned before the analyse items and RefExpItem copy it into
                // their expId.
                exp.expId = GuidMaker.NewGuid();
                exp.isStop = false;
                exp.isAlreadyDown = false;
                var auditGist = exp.auditGistObj;
                if (auditGist != null)
                {
                    auditGist.bod.state = (int)BOSTATUS.NEW;
                    auditGist.GistId = GuidMaker.NewGuid();
                    exp.gistId = auditGist.GistId;
                }

                foreach (var item in exp.expAnalyseItemList.list)
                {
                    item.analyseItemId = GuidMaker.NewGuid();
                    item.bod.state = (int)BOSTATUS.NEW;
                    item.expId = exp.expId;
                }

                this.RefExpItem(exp, exp.expressionItemList);

                string querySchemeId = exp.querySchemeId;
                if ((querySchemeId != null) && !querySchemeId.Trim().Equals(string.Empty))
                {
                    QueryScheme item = querySchemeService.GetQuerySchemeById(serverUrl, querySchemeId);
                    // Collected here and saved later by SaveRefQueryScheme in SaveRefRule.
                    ViewModel.RefQuerySchemeList.list.Add(item);
                }

                string rangeId = exp.rangeId;
                if ((rangeId != null) && !rangeId.Trim().Equals(string.Empty))
                {
                    ApplyRange item = ruleService.GetApplyRangeById(serverUrl, rangeId);
                    ViewModel.RefApplyRangeList.list.Add(item);
                }

                IBusinessDataSetObject<Company> companyList = exp.companyList;
                if ((companyList != null)
                    && (companyList.list != null))
                {
                    this.RefApplyCompany(exp.companyList);
                }

                exp.bod.state = (int)BOSTATUS.NEW;
            }
        }

        /// <summary>
        /// 应用本地化表达式子集
        /// </summary>
        /// <param name="exp">待本地化的表达式</param>
        /// <param name="expItemList">表达式子集列表</param>
        public void RefExpItem(PrileVex.AM.Models.Rule.Expression exp, IBusinessDataSetObject<ExpressionItem> expItemList)
        {
            // Gives each expression item a new id linked to exp.expId. A ratio fetch gets its own
            // new id, copied into item.fetchId. Reference samples are fetched from the source data
            // center and queued in RefReferenceList.
            string serverUrl = ViewModel.CurDataCenter.appServer;

            foreach (ExpressionItem item in expItemList.list)
            {
                item.expItemId = GuidMaker.NewGuid();
                item.expId = exp.expId;
                item.bod.state = (int)BOSTATUS.NEW;
                
                if (null != item.ratioFetch)
                {
                    PrileVex.AM.Models.External.RatioFetch fetch = item.ratioFetch;
                    fetch.fetchId = GuidMaker.NewGuid();
                    fetch.bod.state = (int)BOSTATUS.NEW;
                    item.fetchId = fetch.fetchId;
                }

                //引用表样
                string refId = item.referenceId;
                if ((refId != null) && !refId.Trim().Equals(string.Empty))
                {
                    //数据中心服务
                    Models.Rule.Reference reference = ruleService.GetReferenceById(serverUrl, refId);
                    ViewModel.RefReferenceList.list.Add(reference);
                }
            }
        }
        #endregion  //稽核规则维护

        #region   //防止事务过大分开提交方法

        /// <summary>
        /// 应用变更
        /// </summary>
        public void ApplyChange()
        {
            // Saves through the add or the modify path, chosen by the rule's state, and then runs
            // addRuleComplete. After that, Edit() and UPDATE make a later ApplyChange on the same
            // rule a modify rather than a second insert. sSourceCatalogId records the saved
            // catalog for the next catalog-change check.
            if (this.ViewModel.CurrentEditRule.bod.state == (int)BOSTATUS.NEW)
            {
                this.ApplyAddChange();
            }
            else
            {
                this.ApplyModifyChange(this.ViewModel.CurrentEditRule);
            }

            if (this.addRuleComplete != null)
            {
                this.addRuleComplete(null);
            }
            this.ViewModel.CurrentEditRule.Edit();
            this.ViewModel.CurrentEditRule.bod.state = (int)BOSTATUS.UPDATE;//2011-11-05 解决点击新增规则以必须点确定，否则取消也保存方法
            this.sSourceCatalogId = this.ViewModel.CurrentEditRule.ruleCatalogId;
        }

        #endregion   //防止事务过大分开提交方法

        #region   //稽核规则维护一些辅助方法

        /// <summary>
        /// 作废规则
        /// </summary>
        /// <param name="rule">规则</param>
        public void DisableRule(Models.Rule.Rule rule)
        {
            // Marks the rule and every verify in memory as stopped, then tells the service with
            // the rule's stopDate.
            for (int i = 0; i < rule.ruleVerifyList.list.Count; i++)
            {
                RuleVerify item = rule.ruleVerifyList.list[i];
                item.isStop = true;
            }
            rule.isStop = true;
            this.ruleService.DisableRule(rule.ruleId, rule.stopDate);
        }

        /// <summary>
        /// 恢复作废的规则
        /// </summary>
        /// <param name="ruleId"></param>
        public void EnableRule(string ruleId)
        {
            // Only the service is called. Flags on rule objects already in memory are not reset
            // here.
            this.ruleService.EnableRule(ruleId);
        }

        /// <summary>
        /// 停用稽核规则
        /// </summary>
        /// <param name="rule"></param>
        public void StopRule(Models.Rule.Rule rule)
        {
            // Sets the local flag, then sends the rule to the service.
            rule.isStop = true;
            this.ruleService.StopRule(rule);
        }

        /// <summary>
        /// 启用稽核规则（分公司可用）
        /// </summary>
        /// <param name="rule"></param>
        public void StartRule(Models.Rule.Rule rule)
        {
            //如果已经处于停用状态
            if (rule.isStop)
            {
                // A rule that is not stopped makes no service call.
                rule.isStop = false;
                this.ruleService.StartRule(rule);
            }
        }

        /// <summary>
        /// 下发稽核规则（总公司可用）
        /// </summary>
        /// <param name="rule"></param>
        public void DownRule(Models.Rule.Rule rule)
        {
            // Sends the rule only once. After that, isNeedDown is set and later calls do nothing.
            if (!rule.isNeedDown)
            {
                rule.isNeedDown = true;
                this.ruleService.DownRule(rule);
            }
        }

        /// <summary>
        /// 验证稽核规则删除时，规则公式是否能够被删除，如果规则公式在条件表达式中被引用，将不能删除规则公司
        /// </summary>
        /// <param name="ruleVerifyId"></param>
        public bool CanDeleteRuleVerify(string ruleVerifyId)
        {
            return this.ruleService.CanDeleteRuleVerify(ruleVerifyId);
        }

        /// <summary>
        /// 根据稽核规则找到对应的目录树
        /// </summary>
        /// <param name="rule"></param>
        public TreeNodeInfo GetCatalogTreeNodeInfoByRule(Models.Rule.Rule rule)
        {
            // Searches only below the first root of TreeNodeInfoList, depth-first, through
            // FindTreeNodeInfo. Returns the first catalog node whose id matches, or null when none
            // does.
            TreeNodeInfo first = ViewModel.TreeNodeInfoList.list[0];
            TreeNodeInfo resultNode = null;

            foreach (TreeNodeInfo treeNodeInfo in first.childNodeList.list)
            {
                resultNode = this.FindTreeNodeInfo(treeNodeInfo, rule.ruleCatalogId);
                if (resultNode != null)
                {
                    break;
                }
            }
            return resultNode;
        }

        /// <summary>
        /// 根据目录ID查询目录名称
        /// </summary>
        /// <param name="catalogId">目录ID</param>
        /// <returns>目录名称</returns>
        public string GetCatalogNameById(string catalogId)
        {
            return this.ruleService.GetCatalogNameById(catalogId);
        }

        /// <summary>
        /// 判断系统是否配置了BillQuery表，并且此表是否存在taskStatus字段
        /// </summary>
        /// <returns>返回BillQuery表配置结果</returns>
        public bool CastBillQueryData()
        {
            return this.ruleService.CastBillQuery();
        }

        /// <summary>
        /// 检查稽核规则目录是否到顶级规则目录下
        /// </summary>
        /// <returns>返回值true返回是，false返回否</returns>
        public bool CastCatalogLevel()
        {
            return this.ruleService.CastCatalogLevel();
        }

        /// <summary>
        /// 修改表样
        /// </summary>
        /// <param name="reference">表样对象</param>
        public void ModifyReference(Models.Rule.Reference reference)
        {
            // Edits the reference sample through its own controller and a fresh view model, with
            // no completion callback.
            ReferenceController referenceController = new ReferenceController();
            referenceController.ViewModel = new ReferenceViewModel();
            referenceController.ModifyReference(reference, null);
        }

        /// <summary>
        /// 取得稽核规则的详细信息
        /// </summary>
        /// <param name="rules">稽核规则列表</param>
        /// <returns>返回稽核规则列表</returns>
        public List<Models.Rule.Rule> GetRuleDetailByRuleList(List<Models.Rule.Rule> rules)
        {
            // Rule ids not yet in RuleRelatingInfoLoaded are added to it with the given objects.
            // The result then lists the cached entries in input order. Example: for [R1, R2] where
            // R1's id was cached earlier as R1', the result is [R1', R2].
            IBusinessDataSetObject<Models.Rule.Rule> results = new BusinessDataSetObject<Models.Rule.Rule>();
            foreach (Models.Rule.Rule rule in rules)
            {
                ////检查ViewModel.RuleRelatingInfo 如果包含查询结果里的规则ID，就不再去取此规则
                if (!ViewModel.RuleRelatingInfoLoaded.ContainsKey(rule.ruleId))
                {
                    results.list.Add(rule);
                }
            }

            if (results.list.Count > 0)
            {
                foreach (Models.Rule.Rule rule in results.list)
                {
                    ViewModel.RuleRelatingInfoLoaded.Add(rule.ruleId, rule);
                }
            }

            List<Models.Rule.Rule> retRules = new List<Models.Rule.Rule>();
            foreach (Models.Rule.Rule rule in rules)
            {
                retRules.Add(ViewModel.RuleRelatingInfoLoaded[rule.ruleId]);
            }
            return retRules;
        }

        /// <summary>
        /// 取规则详情
        /// </summary>
        /// <param name="rule"></param>
        public Models.Rule.Rule GetRuleDetail(Models.Rule.Rule rule)
        {
            // On a cache miss, the verify list is loaded and the rule becomes the data of
            // CurrentTreeNodeInfo, which is created if missing. The local named ruleService hides
            // the field, so this call goes to RuleArchitectureData. A cache hit returns the cached
            // object and leaves the tree as it is.
            if (!ViewModel.RuleRelatingInfoLoaded.ContainsKey(rule.ruleId))
            {
                IBusinessDataSetObject<Models.Rule.Rule> list = new BusinessDataSetObject<Models.Rule.Rule>();
                list.list.Add(rule);

                RuleArchitectureData ruleService = new RuleArchitectureData();
                rule.ruleVerifyList = ((BusinessDataSetObject<RuleVerify>)ruleService.GetRuleVerifyList(rule));

                if (ViewModel.CurrentTreeNodeInfo == null)
                {
                    ViewModel.CurrentTreeNodeInfo = new TreeNodeInfo();
                }
                ViewModel.CurrentTreeNodeInfo.nodeData = rule;
                return rule;
            }
            else
            {
                return ViewModel.RuleRelatingInfoLoaded[rule.ruleId];
            }

        }

        /// <summary>
        /// 获取稽核规则
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="rule"></param>
        public Models.Rule.Rule GetRuleDetail(string serverUrl, Models.Rule.Rule rule)
        {
            // Fetches the rule's details from the data center at serverUrl.
            return this.ruleService.GetRuleDetail(serverUrl, rule.ruleId);
        }

        /// <summary>
        /// 获取审计树
        /// </summary>
        public void GetAuditTree()
        {
            // Wraps the full tree under a synthetic root with id "-1". AuditTree is a list holding
            // only that root.
            RuleArchitectureData ruleService = new RuleArchitectureData();
            IBusinessDataSetObject<TreeNodeInfo> treeNodeInfo = (IBusinessDataSetObject<TreeNodeInfo>)ruleService.GetRuleVerifyFullTree();
            TreeNodeInfo root = new TreeNodeInfo();
            root.id = "-1";
            root.name = "稽核内容";
            root.childNodeList = treeNodeInfo;
            BusinessDataSetObject<TreeNodeInfo> auditTree = new BusinessDataSetObject<TreeNodeInfo>();
            auditTree.list.Add(root);
            ViewModel.AuditTree = auditTree;
        }

        /// <summary>
        /// 取得表样值列表
        /// </summary>
        /// <param name="reference"></param>
        public IBusinessDataSetObject<ReferenceValue> GetReferenceValueList(PrileVex.AM.Models.Rule.Reference reference)
        {
            return this.ruleService.GetReferenceValueList(reference);
        }

        /// <summary>
        /// 批量保存稽核规则后执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SaveRulesComplete(object sender, CustomEventArgs e)
        {

        }

        /// <summary>
        /// 批量保存稽核规则后执行
        /// </summary>
        /// <param name="o"></param>
        public void SaveRulesComplete(object o)
        {
            Models.Rule.Rule ruleResultInfo = o as Models.Rule.Rule;
        }

        /// <summary>
        /// 取得新的规则编号
        /// </summary>
        public string NewRuleNO()
        {
            // Starts at the buffered rule count plus one and counts up until the number as text is
            // unused. Example: three rules numbered "1", "2", "4" start at 4, which is taken, so
            // the result is "5". Only exact text matches count.
            IBusinessDataSetObject<Models.Rule.Rule> rules = DataBuffer.Instance.RuleList;
            var ruleNOList = new List<string>();
            foreach (var rule in rules.list)
            {
                if (!ruleNOList.Contains(rule.ruleNo))
                {
                    ruleNOList.Add(rule.ruleNo);
                }
            }

            int ruleNONo = rules.list.Count + 1;
            while (true)
            {
                if (!ruleNOList.Contains(ruleNONo.ToString()))
                {
                    break;
                }
                ruleNONo++;
            }

            return ruleNONo.ToString();
        }

        /// <summary>
        ///  复制稽核规则后，需要判断目录下的规则编号是否重复，如重复自动加1
        /// </summary>
        /// <param name="inputRuleNO">待查重的规则编号</param>
        /// <returns>规则编号</returns>
        public string RuleNOForCopy(string inputRuleNO)
        {
            // If even the first candidate, the input plus " 1", is longer than 50 characters, its
            // first 50 characters are returned with no duplicate check.
            int num = 1;
            string tempRuleNO = string.Format("{0} {1}", inputRuleNO, num.ToString());
            const int MAXLENGTH = 50;
            if (tempRuleNO.Length > MAXLENGTH )
            {
                return tempRuleNO.Substring(0, MAXLENGTH );
            }

            // Existing numbers come from DataBuffer.Instance.RuleList, not from
            // ViewModel.RuleList.
            IBusinessDataSetObject<Models.Rule.Rule> rules = DataBuffer.Instance.RuleList;
            var ruleNOList = new List<string>();
            foreach (var rule in rules.list)
            {
                if (!ruleNOList.Contains(rule.ruleNo))
                {
                    ruleNOList.Add(rule.ruleNo);
                }
            }

            return this.RuleNOForCopy1(inputRuleNO, ruleNOList);
        }

        /// <summary>
        /// 复制稽核规则后，需要判断目录下的规则名称是否重复，如重复自动加1
        /// </summary>
        /// <param name="ruleName">待查重的规则名称</param>
        /// <returns>规则名称</returns>
        public string RuleNameForCopy(string ruleName)
        {
            // Same steps as RuleNOForCopy for names. The first candidate is "复件1 " plus the name,
            // and the limit is 200 characters.
            int num = 1;
            string tempRuleName = string.Format("复件{0} {1}", num.ToString(), ruleName);
            const int MAXLENGTH = 200;
            if (tempRuleName.Length > MAXLENGTH)
            {
                return tempRuleName.Substring(0, MAXLENGTH);
            }

            IBusinessDataSetObject<Models.Rule.Rule> rules = DataBuffer.Instance.RuleList;            
            var ruleNameList = new List<string>();
            foreach (var ruleItem in rules.list)
            {
                if (!ruleNameList.Contains(ruleItem.ruleName))
                {
                    ruleNameList.Add(ruleItem.ruleName);
                }
            }
            return this.RuleNameForCopy1(ruleName, ruleNameList);
        }

        /// <summary>
        /// 检查稽核规则是否允许被修改
        /// </summary>
        /// <param name="rule">稽核规则</param>
        /// <returns>返回值true 允许 false 不允许修改</returns>
        public bool CanModifyRule(Models.Rule.Rule rule)
        {
            return this.ruleService.CanModifyRule(rule);
        }

        /// <summary>
        /// 校验（新增、修改）稽核规则后，规则编号和稽核规则名称是否重复
        /// </summary>
        /// <param name="rule">稽核规则</param>
        /// <returns>返回动作码 18为规则编号存在 82为稽核规则名存在</returns>
        public int ValidateRuleNOAndName(Models.Rule.Rule rule)
        {
            // 0 asks the service to validate the rule as new, and 1 as an existing rule.
            int no = 0;

            if (rule.bod.state == (int)BOSTATUS.NEW)
            {
                no = 0;
            }
            else
            {
                no = 1;
            }

            return this.ruleService.ValidatetimeRuleNOAndName(rule, no);
        }

        #endregion   //稽核规则维护一些辅助方法

        #region 搜索查询

        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="includeAllFlag">是否包含ALL项目</param>
        /// <returns>返回数据中心列表</returns>
        public IBusinessDataSetObject<DataCenter> GetDataCenterList(bool includeAllFlag)
        {
            // The list is fetched only while the cached list is null or empty. The "全部数据中心" entry,
            // with an empty code, is inserted at index 0 only on that fetch. Later calls return
            // the cached list whatever includeAllFlag is.
            if (ViewModel.DataCenterList == null || ViewModel.DataCenterList.list.Count == 0)
            {
                ViewModel.DataCenterList = externalService.GetDataCenterList();

                if (includeAllFlag)
                {
                    DataCenter dataCenter = new DataCenter();
                    dataCenter.dataCenterCode = string.Empty;
                    dataCenter.dataCenterName = "全部数据中心";
                    ViewModel.DataCenterList.list.Insert(0, dataCenter);
                }
            }
            return ViewModel.DataCenterList;
        }

        /// <summary>
        /// 查询稽核规则
        /// </summary>
        /// <param name="ruleQuery">查询条件</param>
        public void QueryRule(RuleQuery ruleQuery)
        {
            ViewModel.RuleQueryResultList = this.ruleService.QueryRule(ruleQuery);
        }

        /// <summary>
        /// 二次查询
        /// </summary>
        /// <param name="queryRule"></param>
        public void SecondeQueryRule(RuleQuery queryRule)
        {
            // Filters the previous results. A rule must match at least one of name, audit aim or
            // number, and a blank query field never matches. A non-null dataCenterCode must occur
            // in compId. validsign -1 keeps all, 0 keeps only invalid and 1 only valid. A rule is
            // dropped when beginDate is later than its stopDate.
            var results = new BusinessDataSetObject<Models.Rule.Rule>();
            results.listItemClass = "prilevex.ba.am.bo.rule.Rule";

            foreach (Models.Rule.Rule rule in ViewModel.RuleQueryResultList.list)
            {
                if (!IsContainString(rule.ruleName, queryRule.ruleName)
                    && !IsContainString(rule.auditAim, queryRule.auditAim)
                    && !IsContainString(rule.ruleNo, queryRule.ruleNO))
                {
                    continue;
                }

                if ((queryRule.dataCenterCode != null)
                    && !IsContainString(rule.compId, queryRule.dataCenterCode))
                {
                    continue;
                }

                if (queryRule.validsign != -1)
                {
                    if ((rule.validSign && queryRule.validsign == 0)
                        || (!rule.validSign && queryRule.validsign == 1))
                    {
                        continue;
                    }
                }

                if (queryRule.beginDate > rule.stopDate)
                {
                    continue;
                }

                results.list.Add(rule);
            }
            ViewModel.RuleQueryResultList = results;
        }

        /// <summary>
        /// 二次查询时，目标字符串中是否包含查询字符串
        /// </summary>
        /// <param name="targetString">目标字符串</param>
        /// <param name="queryString">查询字符串</param>
        /// <returns>返回包含结果</returns>
        private bool IsContainString(string targetString, string queryString)
        {
            // A blank query never matches, and neither does a null or empty target. Otherwise the
            // match is a substring test. Example: "Cash check" contains "check".
            if (queryString == null || string.IsNullOrEmpty(queryString.Trim()))
            {
                return false;
            }
            if ((queryString != null) && (targetString != null) && (targetString != string.Empty))
            {
                if (targetString.IndexOf(queryString) != -1)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion 搜索查询

        #region  非interface，非public函数
        /// <summary>
        /// Tries "input 1", "input 2" and so on while the candidate fits in 50 characters,
        /// returning the first not in ruleNOList. Example: "R01" with "R01 1" taken gives "R01 2".
        /// If none fits, the first over-long candidate is cut to 50 characters.
        /// </summary>
        private string RuleNOForCopy1(string inputRuleNO, List<string> ruleNOList)
        {
            int num = 1;
            string tempRuleNO = string.Format("{0} {1}", inputRuleNO, num.ToString());
            const int MAXLENGTH = 50;

            while (tempRuleNO.Length <= MAXLENGTH)
            {
                if (!ruleNOList.Contains(tempRuleNO))
                {
                    return tempRuleNO;
                }
                num++;
                tempRuleNO = string.Format("{0} {1}", inputRuleNO, num.ToString());
            }

            return tempRuleNO.Substring(0, MAXLENGTH);
        }

        /// <summary>
        /// 在点击复制时，如果规则名称已存在自动增加步进式递增
        /// </summary>
        /// <param name="ruleName">需校验的规则名称</param>
        /// <param name="ruleNameList">数据中心的规则列表</param>
        /// <returns>返回名称</returns>
        private string RuleNameForCopy1(string ruleName, List<string> ruleNameList)
        {
            // Returns the first candidate not in ruleNameList while candidates fit in 200
            // characters. Otherwise the last candidate is cut to 200 characters.
            int num = 1;
            string tempRuleName = string.Format("复件{0} {1}", num.ToString(), ruleName);
            const int MAXLENGTH = 200;

            while (tempRuleName.Length <= MAXLENGTH)
            {
                if (!ruleNameList.Contains(tempRuleName))
                {
                    return tempRuleName;
                }
                num++;
                tempRuleName = string.Format("{0} {1}", ruleName, num.ToString());
            }
            return tempRuleName.Substring(0, MAXLENGTH);
        }

        /// <summary>
        /// 新增规则，编辑规则，如果是另存
        /// </summary>
        /// <param name="titleType">编辑窗口类型</param>
        private void ShowNewRuleEditor(
            PrileVex.AM.Common.Enum.RuleWindowTitleType titleType)
        {
            // Any type not listed falls through to the view title.
            string title;
            switch (titleType)
            {
                case Common.Enum.RuleWindowTitleType.AddWindow:
                    title = "新增稽核规则";
                    break;
                case Common.Enum.RuleWindowTitleType.UpdateWindow:
                    title = "修改稽核规则";
                    break;
                case Common.Enum.RuleWindowTitleType.SaveAsNewWindow:
                    title = "复制稽核规则";
                    break;
                default:
                    title = "查看稽核规则";
                    break;
            }

            RuleEditView ruleEditView = new RuleEditView(this);
            ruleEditView.WinEditType = titleType;
            Size size = new Size(620, 490);
            // OK saves through ApplyAddChange and then runs addRuleComplete. Any other close calls
            // CancelUpdate on the rule being edited.
            Dialogs.ShowModelDialog(ruleEditView, title, (object obj, WindowClosedEventArgs e) =>
            {
                if (ruleEditView.IsClickOk)
                {
                    this.ApplyAddChange();
                    if (this.addRuleComplete != null)
                    {
                        this.addRuleComplete(null);
                    }
                }
                else
                {
                    ViewModel.CurrentEditRule.CancelUpdate();
                }
            }, size: size);
        }

        /// <summary>
        /// Replaces only null child lists with empty lists carrying the item class and metadata.
        /// The copy loops can then walk every level. Lists that already exist are left as they are.
        /// </summary>
        private void initRuleBeforeSaveAs(Models.Rule.Rule rule)
        {
            if (rule.ruleVerifyList == null)
            {
                rule.ruleVerifyList = new BusinessDataSetObject<RuleVerify>();
                rule.ruleVerifyList.listItemClass = "prilevex.ba.am.bo.rule.RuleVerify";
                rule.ruleVerifyList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(RuleVerify));
            }
            foreach (RuleVerify verify in rule.ruleVerifyList.list)
            {
                if (verify.verifyValueSignList == null)
                {
                    verify.verifyValueSignList = new BusinessDataSetObject<VerifyValueSign>();
                    verify.verifyValueSignList.listItemClass = "prilevex.ba.am.bo.rule.VerifyValueSign";
                    verify.verifyValueSignList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(VerifyValueSign));
                }
                if (verify.expressionList == null)
                {
                    verify.expressionList = new BusinessDataSetObject<PrileVex.AM.Models.Rule.Expression>();
                    verify.expressionList.listItemClass = "prilevex.ba.am.bo.rule.Expression";
                    verify.expressionList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(PrileVex.AM.Models.Rule.Expression));
                }
                foreach (PrileVex.AM.Models.Rule.Expression exp in verify.expressionList.list)
                {
                    if (exp.expAnalyseItemList == null)
                    {
                        exp.expAnalyseItemList = new BusinessDataSetObject<ExpAnalyseItem>();
                        exp.expAnalyseItemList.listItemClass = "prilevex.ba.am.bo.rule.ExpAnalyseItem";
                        exp.expAnalyseItemList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(ExpAnalyseItem));
                    }
                    if (exp.expressionItemList == null)
                    {
                        exp.expressionItemList = new BusinessDataSetObject<ExpressionItem>();
                        exp.expressionItemList.listItemClass = "prilevex.ba.am.bo.rule.ExpressionItem";
                        exp.expressionItemList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(ExpressionItem));
                    }
                }
            }

        }

        /// <summary>
        /// 连接后台服务，新增规则和规则公司
        /// </summary>
        private void ApplyAddChange()
        {
            // A NEW rule is saved and added to RuleList. It is attached as a child of
            // CurrentTreeNodeInfo, which must not be null, with one child node per verify. A rule
            // in any other state goes to ApplyModifyChange.
            if (ViewModel.CurrentEditRule.bod.state == (int)BOSTATUS.NEW)
            {
                this.ruleService.SaveRule(ViewModel.CurrentEditRule);
                // Runs only after SaveRule has returned, on the object that is then added to
                // RuleList.
                ViewModel.CurrentEditRule.MergeChangeLog();
                ViewModel.RuleList.list.Add(ViewModel.CurrentEditRule);

                TreeNodeInfo ruleNode = TreeHelper.MakeTreeNodeInfo(ViewModel.CurrentEditRule);
                ruleNode.Parent = ViewModel.CurrentTreeNodeInfo;
                ViewModel.CurrentTreeNodeInfo.childNodeList.list.Add(ruleNode);
                foreach (RuleVerify verify in ViewModel.CurrentEditRule.ruleVerifyList.list)
                {
                    TreeNodeInfo vertifyNode = TreeHelper.MakeTreeNodeInfo(verify);

                    vertifyNode.Parent = ruleNode;
                    ruleNode.childNodeList.list.Add(vertifyNode);
                }
            }
            else
            {
                ApplyModifyChange(ViewModel.CurrentEditRule);
            }
        }

        /// <summary>
        /// 连接后台服务，修改规则和规则公司
        /// </summary>
        /// <param name="rule"></param>
        private void ApplyModifyChange(Models.Rule.Rule rule)
        {
            // Acts only when ViewModel.CurrentEditRule is in UPDATE state, and it works on that
            // object. After saving, a fresh tree node for the rule is handed to the verify
            // controller, and child nodes for its verifies are added to that node afterwards.
            if (ViewModel.CurrentEditRule.bod.state == (int)BOSTATUS.UPDATE)
            {
                this.ruleService.SaveRule(ViewModel.CurrentEditRule);
                ViewModel.CurrentEditRule.MergeChangeLog();
                ////将树模型数据同步为修改后的数据
                ////移除原有的树节点
                TreeNodeInfo current = TreeHelper.MakeTreeNodeInfo(ViewModel.CurrentEditRule);
                this.VerifyController.UpdateOrRemoveCurrentTreeNode(current, false);

                foreach (RuleVerify verify in ViewModel.CurrentEditRule.ruleVerifyList.list)
                {
                    TreeNodeInfo vertifyNode = TreeHelper.MakeTreeNodeInfo(verify);
                    vertifyNode.Parent = current;
                    current.childNodeList.list.Add(vertifyNode);
                }

                // When both temporary selections are set, they become the current tree node and
                // catalog again.
                if (null != ViewModel.TempCurrentTreeNodeInfo
                    && null != ViewModel.TempCurrentTreeNodeCatalog)
                {
                    ViewModel.CurrentTreeNodeInfo = ViewModel.TempCurrentTreeNodeInfo;
                    ViewModel.CurrentTreeNodeCatalog = ViewModel.TempCurrentTreeNodeCatalog;
                }
            }
        }

        /// <summary>
        /// 在TreeNodeInfo中查找根据CatalogId匹配的TreeNodeInfo
        /// </summary>
        /// <param name="treeNodeInfo"></param>
        /// <param name="ruleCatalogId"></param>
        private TreeNodeInfo FindTreeNodeInfo(TreeNodeInfo treeNodeInfo, string ruleCatalogId)
        {
            // Depth-first search that stops at any node whose data is not a RuleCatalog. Rule
            // nodes and their children are never searched. Example: root > catalog A > catalog B
            // finds B after finding no match at A.
            if (!(treeNodeInfo.nodeData is RuleCatalog))
            {
                return null;
            }
            RuleCatalog catalog = (RuleCatalog)treeNodeInfo.nodeData;
            if (catalog.catalogId == ruleCatalogId)
            {
                return treeNodeInfo;
            }

            TreeNodeInfo resultNode = null;
            foreach (TreeNodeInfo info in treeNodeInfo.childNodeList.list)
            {
                resultNode = this.FindTreeNodeInfo(info, ruleCatalogId);
                if (resultNode != null)
                {
                    break;
                }
            }
            return resultNode;
        }

        /// <summary>
        /// 数据中心另存时数据处理，数据中心不提交，只对数据对象进行处理。
        /// </summary>
        /// <param name="rule"></param>
        private void SaveAsVerifyOfRule(Models.Rule.Rule rule)
        {
            // Loads ask data, value signs and expressions while each verify still has its source
            // verifyId. It then gives the verify a new id and NEW state, clears its flags, assigns
            // the current unit and company, and relinks the children. Nothing is sent to the
            // server here.
            foreach (RuleVerify ruleVerify in rule.ruleVerifyList.list)
            {
                ruleVerify.AskDataList = this.ruleService.GetAskDataListByVerifyID(ruleVerify.verifyId);
                ruleVerify.verifyValueSignList = this.VerifyController.GetVerifyValueSignList(ruleVerify);
                ruleVerify.verifyValueSignList.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(VerifyValueSign));
                ruleVerify.expressionList = this.ExpController.GetExpressionList(ruleVerify);
                ruleVerify.verifyId = GuidMaker.NewGuid();
                ruleVerify.bod.state = (int)BOSTATUS.NEW;
                ruleVerify.isStop = false;
                ruleVerify.isAlreadyDown = false;
                ruleVerify.isNeedDown = false;
                ruleVerify.ruleId = rule.ruleId;
                ruleVerify.xtdwId = AppServices.Instance.SystemContext.GetUnitCode();
                ruleVerify.isShare = PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter;
                ruleVerify.compId = PrileVex.AM.Common.Context.SystemContextProxy.Instance.CompId;

                foreach (AskData askData in ruleVerify.AskDataList.list)
                {
                    askData.askDataId = GuidMaker.NewGuid();
                    askData.bod.state = (int)BOSTATUS.NEW;
                    askData.verifyId = ruleVerify.verifyId;
                }

                foreach (PrileVex.AM.Models.Rule.VerifyValueSign verifyValueSign in ruleVerify.verifyValueSignList.list)
                {
                    verifyValueSign.verifyValueId = GuidMaker.NewGuid();
                    verifyValueSign.bod.state = (int)BOSTATUS.NEW;
                    verifyValueSign.verifyId = ruleVerify.verifyId;
                }

                this.InitExpressionList(ruleVerify);
            }
        }

        /// <summary>
        /// 数据中心另存时数据处理，数据中心不提交，只对数据对象进行处理。
        /// </summary>
        /// <param name="ruleVerify"></param>
        private void InitExpressionList(RuleVerify ruleVerify)
        {
            // For query-type verifies, each expression's QueryExp is loaded by the old expId
            // before a new expId replaces it. It then gets its own new id.
            foreach (PrileVex.AM.Models.Rule.Expression exp in ruleVerify.expressionList.list)
            {
                // The type is read from the verify, so every expression of the same verify takes
                // the same branch.
                if (ruleVerify.expType == (int)PrileVex.AM.Common.Enum.CommonEnum.ExpTypeEnum.QueryExp)
                {
                    //设置查询稽核规则
                    exp.queryOfExp = queryExpService.GetQueryExpByExpId(exp.expId);
                    exp.queryOfExp.bod.state = (int)BOSTATUS.NEW;
                    exp.queryOfExp.queryExpId = GuidMaker.NewGuid();
                    exp.queryExpId = exp.queryOfExp.queryExpId;
                }
                exp.expId = GuidMaker.NewGuid();
                exp.bod.state = (int)BOSTATUS.NEW;
                exp.isStop = false;
                exp.isAlreadyDown = false;
                exp.isNeedDown = false;
                exp.xtdwId = AppServices.Instance.SystemContext.GetUnitCode();
                exp.isShare = PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter;
                exp.compId = PrileVex.AM.Common.Context.SystemContextProxy.Instance.CompId;
                exp.verifyId = ruleVerify.verifyId;
                // A new ExpController per expression prepares the audit gist for the copy.
                IExpController expController = new ExpController();
                expController.savaAsExpAuditGist(exp);

                foreach (PrileVex.AM.Models.Rule.ExpAnalyseItem item in exp.expAnalyseItemList.list)
                {
                    item.analyseItemId = GuidMaker.NewGuid();
                    item.bod.state = (int)BOSTATUS.NEW;
                    item.expId = exp.expId;
                }

                foreach (PrileVex.AM.Models.Rule.ExpressionItem item in exp.expressionItemList.list)
                {
                    item.expItemId = GuidMaker.NewGuid();
                    item.bod.state = (int)BOSTATUS.NEW;
                    item.expId = exp.expId;
                    if (item.ratioFetch != null)
                    {
                        item.ratioFetch.fetchId = GuidMaker.NewGuid();
                        item.ratioFetch.bod.state = (int)BOSTATUS.NEW;
                        item.fetchId = item.ratioFetch.fetchId;
                    }
                }
            }
        }

        /// <summary>
        /// 定制稽核窗口标题
        /// </summary>
        /// <param name="rule">规则</param>
        /// <returns>返回设置结果</returns>
        private string setRuleWindowTitle(PrileVex.AM.Models.Rule.Rule rule)
        {
            // In the first data center, a stopped rule or one with isSee gets the view title.
            // Elsewhere, the pending and already-downloaded flags also give the view title. Every
            // other rule keeps the modify title.
            string title = "修改" + "稽核规则";

            if (PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter)
            {
                if (rule.isStop || rule.isSee)
                {
                    title = "查看稽核规则";
                }
            }
            else
            {
                if (rule.isStop || rule.isSee || rule.isAlreadyDown || rule.isNeedDown)
                {
                    title = "查看稽核规则";
                }
            }
            return title;
        }

        private void RefreshVerifyListOfRuleForExpInvisible(PrileVex.AM.Models.Rule.Rule theRule)
        {
            // Only outside the first data center. Removal runs from the end, so RemoveAt(i) does
            // not shift entries not yet checked.
            if (!PrileVex.AM.Common.Context.SystemContextProxy.Instance.IsFirstDataCenter)
            {
                for (int i = theRule.ruleVerifyList.list.Count - 1; i >= 0; i--)
                {
                    if (theRule.ruleVerifyList.list[i].expInvisible)
                    {
                        theRule.ruleVerifyList.list.RemoveAt(i);
                    }
                }
            }
        }
        #endregion
    }
}
