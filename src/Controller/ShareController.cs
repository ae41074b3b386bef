/*
 * Drives a batch-share selection tree in the same pattern as the download controller.
 * LoadBusinessObject fetches the share tree into the view model and sets every node's starting
 * state. SetNodeState spreads a user's tick or untick up through the node's ancestors and down
 * through its descendants. ShareSelection walks the tree, gathers the ids of selected catalogs,
 * rules, rule verifies and expressions into four AuditID lists, and passes them to the service in
 * one call. Only nodes flagged isShare are locked as disable; there is no validity check and no
 * unKnown state. ViewModel must be set before LoadBusinessObject runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.Models.CustomModels;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Models.Misc;

namespace PrileVex.AM.Rule.Controller
{
    /// <summary>
    /// 批量共享控制器
    /// </summary>
    public class ShareController : ControlBase, IShareController
    {

        #region 构造函数

        public ShareController()
        {
            ruleService =new RuleService();
        }
        #endregion

        #region 服务

        private IRuleService ruleService;
        #endregion

        #region ControlBase 成员
        public override void LoadBusinessObject(OnComplete onComplete)
        {
            // InitSelectState has to follow at once, so that the replaced tree has states before
            // any SetNodeState call.
            ViewModel.TreeNodeInfoList = ruleService.GetShareTree();
            InitSelectState();
        }
        #endregion


        #region IShareController 成员
        private ShareViewModel viewModel;
        /// <summary>
        /// 批量共享ViewModel
        /// </summary>
        public ShareViewModel ViewModel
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
        /// 设置节点状态
        /// </summary>
        /// <param name="node"></param>
        /// <param name="state"></param>
        public void SetNodeState(TreeNodeInfo node, SelectStateType state)
        {
            // The node's state is set first so that SetParentUnSelectState, which looks for
            // selected siblings, already counts this node as unticked.
            node.SelectState = state;
            SetParentState(node, state);
            SetChildrenState(node.childNodeList, state);
        }

        /// <summary>
        /// 批量共享
        /// </summary>
        /// <returns></returns>
        public bool ShareSelection()
        {
            // All four lists hold only AuditID wrappers and carry the same item class. The list an
            // id lands in is what tells the service its kind.
            IBusinessDataSetObject <AuditID> ruleCatalogIdList = new BusinessDataSetObject<AuditID>();
            ruleCatalogIdList.listItemClass ="prilevex.ba.am.bo.misc.AuditID";
            IBusinessDataSetObject<AuditID> ruleIdList = new BusinessDataSetObject<AuditID>();
            ruleIdList.listItemClass = "prilevex.ba.am.bo.misc.AuditID";
            IBusinessDataSetObject<AuditID> ruleVerifyList = new BusinessDataSetObject<AuditID>();
            ruleVerifyList.listItemClass = "prilevex.ba.am.bo.misc.AuditID";
            IBusinessDataSetObject<AuditID> expList = new BusinessDataSetObject<AuditID>();
            expList.listItemClass = "prilevex.ba.am.bo.misc.AuditID";

            GetShareList(ruleCatalogIdList, ruleIdList, ruleVerifyList, expList, ViewModel.TreeNodeInfoList);
            // The four counts are summed. For example, 1 catalog id and 3 rule ids give 4, so the
            // service is called and true is returned. A sum of 0 means nothing is sent and false
            // is returned.
            int isShareCount = ruleCatalogIdList.list.Count + ruleIdList.list.Count + ruleVerifyList.list.Count + expList.list.Count;
            if (isShareCount > 0)
            {
                ruleService.ShareSelection(ruleCatalogIdList, ruleIdList, ruleVerifyList, expList);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 辅助方法

        /// <summary>
        /// 初始化节点状态
        /// </summary>
        private void InitSelectState()
        {
            // Roots and deeper nodes follow the same isShare rule. InitChildrenState repeats this
            // check at each lower level.
            foreach (TreeNodeInfo nodInfo in ViewModel.TreeNodeInfoList.list)
            {
                if (nodInfo.isShare)
                {
                    nodInfo.SelectState = SelectStateType.disable;
                }
                else
                {
                    nodInfo.SelectState = SelectStateType.nonSelected;
                }
                if (nodInfo.childNodeList.list.Count > 0)
                {
                    InitChildrenState(nodInfo.childNodeList);
                }
            }
        }

        /// <summary>
        /// 初始化子节点状态
        /// </summary>
        /// <param name="nodInfoList"></param>
        private void InitChildrenState(IBusinessDataSetObject<TreeNodeInfo> nodInfoList)
        {
            // The method recurses depth-first through every level, and it overwrites whatever
            // state a node had before.
            foreach (TreeNodeInfo nodInfo in nodInfoList.list)
            {
                if(nodInfo.isShare)
                {
                    nodInfo.SelectState= SelectStateType.disable;
                }
                else
                {
                    nodInfo.SelectState=SelectStateType.nonSelected;
                }
                if (nodInfo.childNodeList.list.Count > 0)
                {
                    InitChildrenState(nodInfo.childNodeList);
                }
            }
        }
        /// <summary>
        /// 设置子节点状态
        /// </summary>
        /// <param name="nodInfoList"></param>
        /// <param name="state"></param>
        private void SetChildrenState(IBusinessDataSetObject<TreeNodeInfo> nodInfoList,SelectStateType state)
        {
            foreach (TreeNodeInfo nodInfo in nodInfoList.list)
            {
                // Only disable nodes are protected. Their descendants are still visited and can
                // change.
                if (nodInfo.SelectState != SelectStateType.disable)
                {
                    nodInfo.SelectState = state;
                }
                if (nodInfo.childNodeList.list.Count > 0)
                {
                    SetChildrenState(nodInfo.childNodeList, state);
                }
            }
        }

        /// <summary>
        /// 设置父节点状态
        /// </summary>
        /// <param name="tmpNode"></param>
        /// <param name="state"></param>
        private void SetParentState(TreeNodeInfo tmpNode, SelectStateType state)
        {
            // A root, or a Parent that is not a TreeNodeInfo, ends the upward walk here. Only
            // selected and nonSelected are passed upward.
            TreeNodeInfo nodParent = tmpNode.Parent as TreeNodeInfo;
            if (nodParent != null)
            {
                if (state == SelectStateType.selected)
                {
                    SetParentSelectState(nodParent);
                }
                else if (state == SelectStateType.nonSelected)
                {
                    SetParentUnSelectState(nodParent);
                }
            }
        }


        /// <summary>
        /// 设置父节点不选中
        /// </summary>
        /// <param name="nodParent"></param>
        private void SetParentUnSelectState(TreeNodeInfo nodParent)
        {
            // For a parent whose children A and B are both selected, unticking A finds B selected,
            // so the parent stays ticked. Unticking B as well clears the parent and repeats the
            // check at the grandparent.
            bool setFlag = true;
            foreach (TreeNodeInfo node in nodParent.childNodeList.list)
            {
                if (node.SelectState == SelectStateType.selected)
                {
                    setFlag = false;
                    break;
                }
            }
            // Unlike the download screen, no node type is treated differently here: a parent is
            // unticked only when none of its children is selected.
            if (setFlag)
            {
                // Only a currently selected parent changes, and only then does the walk continue
                // upward. A disable parent ends the walk.
                if (nodParent.SelectState == SelectStateType.selected)
                {
                    nodParent.SelectState = SelectStateType.nonSelected;
                    SetParentState(nodParent, SelectStateType.nonSelected);
                }
            }
        }
        /// <summary>
        /// 设置父节点选中
        /// </summary>
        /// <param name="nodParent"></param>
        private void SetParentSelectState(TreeNodeInfo nodParent)
        {
            // Any parent type can be ticked from below here, expressions included. A disable
            // parent keeps its state, but the walk still climbs past it.
            if (nodParent.SelectState == SelectStateType.nonSelected)
            {
                nodParent.SelectState = SelectStateType.selected;
            }
            SetParentState(nodParent, SelectStateType.selected);
        }

        /// <summary>
        /// 获取待共享的列表
        /// </summary>
        /// <param name="ruleCatalogIdList"></param>
        /// <param name="ruleIdList"></param>
        /// <param name="ruleVerifyList"></param>
        /// <param name="expList"></param>
        /// <param name="treeNodeInfoList"></param>
        private void GetShareList(IBusinessDataSetObject<AuditID> ruleCatalogIdList, IBusinessDataSetObject<AuditID> ruleIdList, IBusinessDataSetObject<AuditID> ruleVerifyList, IBusinessDataSetObject<AuditID> expList, IBusinessDataSetObject<TreeNodeInfo> treeNodeInfoList)
        {
            // The walk is pre-order and searches every node's subtree whether or not the node is
            // selected. A selected rule under an unselected catalog is therefore still shared.
            foreach (TreeNodeInfo nodInfo in treeNodeInfoList.list)
            {
                if (nodInfo.SelectState == SelectStateType.selected)
                {
                    // A fresh AuditID is made for each selected node and added to at most one
                    // list. A selected node of any other type, such as a reference, adds nothing.
                    AuditID id = new AuditID();
                    // The checks run in this order and the first match wins, so a node's id goes
                    // into only one list.
                    if (nodInfo.nodeData is AbstractCatalog)
                    {
                        id.id = (nodInfo.nodeData as AbstractCatalog).catalogId;
                        ruleCatalogIdList.list.Add(id);
                    }
                    else if (nodInfo.nodeData is PrileVex.AM.Models.Rule.Rule)
                    {
                        id.id=(nodInfo.nodeData as PrileVex.AM.Models.Rule.Rule).ruleId;
                        ruleIdList.list.Add(id);
                    }
                    else if (nodInfo.nodeData is RuleVerify)
                    {
                        id.id = (nodInfo.nodeData as RuleVerify).verifyId;
                        ruleVerifyList.list.Add(id);
                    }
                    else if (nodInfo.nodeData is Expression)
                    {
                        id.id = (nodInfo.nodeData as Expression).expId;
                        expList.list.Add(id);
                    }
                }
                if (nodInfo.childNodeList.list.Count > 0)
                {
                    GetShareList(ruleCatalogIdList, ruleIdList, ruleVerifyList, expList, nodInfo.childNodeList);
                }
            }
        }
        #endregion
    }
}
