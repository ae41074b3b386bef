/*
 * Drives a batch-download selection tree. LoadBusinessObject fetches the tree from the rule
 * service into the view model and gives every node a starting SelectState. SetNodeState runs as
 * the user ticks or unticks a node, and spreads that state up through the node's ancestors and
 * down through its descendants. BatchDown walks the tree, gathers the selected rules, rule
 * verifies, expressions and references into four typed lists, and sends them to the service in one
 * call. Nodes flagged isNeedDown become disable, and invalid expressions or references become
 * unKnown; the downward cascade leaves both states as they are. ViewModel must be assigned before
 * LoadBusinessObject, which reads it straight away.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.Models.CustomModels;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;


namespace PrileVex.AM.Rule.Controller
{
    using Reference = PrileVex.AM.Models.Rule.Reference;
    /// <summary>
    /// 批量下载控制器
    /// </summary>
    public class BatchDownController : ControlBase, IBatchDownController
    {

        #region 构造函数

        /// <summary>
        /// The service is created here rather than passed in, so every instance works against a
        /// concrete RuleService.
        /// </summary>
        public BatchDownController()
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
            // The tree held by the view model is replaced. InitSelectState must run right after,
            // before any SetNodeState call, so that every new node has a starting state.
            ViewModel.TreeNodeInfoList = ruleService.GetBatchDownTree();
            InitSelectState();
        }
        public override void SaveBusinessObject()
        {
        }


        #endregion
        #region IBatchDownController 成员
        private IBatchDownViewModel viewModel;
        /// <summary>
        /// 批量下载ViewModel
        /// </summary>
        public IBatchDownViewModel ViewModel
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
            // The node's own state is written first, with no check for disable or unKnown.
            // SetParentUnSelectState looks for selected siblings, so it must already see this node
            // as unticked; writing the state afterwards would leave the parent ticked.
            node.SelectState = state;
            SetParentState(node, state);
            // Descendants are updated after the ancestors, and the downward cascade skips disable
            // and unKnown nodes.
            SetChildrenState(node.childNodeList, state);
        }

        /// <summary>
        /// 批量下载
        /// </summary>
        /// <returns></returns>
        public bool BatchDown()
        {
            // Each list is tagged with a class name through listItemClass, and then all four are
            // filled by one walk of the tree.
            IBusinessDataSetObject<PrileVex.AM.Models.Rule.Rule> ruleList = new BusinessDataSetObject<PrileVex.AM.Models.Rule.Rule>();
            ruleList.listItemClass = "prilevex.ba.am.bo.rule.Rule";
            IBusinessDataSetObject<RuleVerify> ruleVerifyList = new BusinessDataSetObject<RuleVerify>();
            ruleVerifyList.listItemClass = "prilevex.ba.am.bo.rule.RuleVerify";
            IBusinessDataSetObject<Expression> expList = new BusinessDataSetObject<Expression>();
            expList.listItemClass = "prilevex.ba.am.bo.rule.Expression";
            IBusinessDataSetObject<Reference> referenceList = new BusinessDataSetObject<Reference>();
            referenceList.listItemClass = "prilevex.ba.am.bo.rule.Reference";
            GetBatchDownList(ruleList, ruleVerifyList, expList, referenceList, ViewModel.TreeNodeInfoList);
            // The four counts are summed. For example, 2 rules, 0 verifies, 1 expression and 0
            // references give 3, so the service is called and true is returned. A tree with
            // nothing selected gives 0, the service is not called, and false tells the caller
            // nothing was sent.
            int isDownCount = ruleList.list.Count + ruleVerifyList.list.Count + expList.list.Count + referenceList.list.Count;
            if (isDownCount > 0)
            {
                ruleService.BatchDown(ruleList, ruleVerifyList, expList, referenceList);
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
        /// 初始化所有节点状态
        /// </summary>
        private void InitSelectState()
        {
            // Root nodes get only the isNeedDown check. The IsValidate check in SetChildrenState
            // applies from the second level down.
            foreach (TreeNodeInfo nodInfo in ViewModel.TreeNodeInfoList.list)
            {
                if (nodInfo.isNeedDown)
                {
                    nodInfo.SelectState = SelectStateType.disable;
                }
                else
                {
                    nodInfo.SelectState = SelectStateType.nonSelected;
                }
                if (nodInfo.childNodeList.list.Count > 0)
                {
                    // This calls the one-argument overload, which sets starting states; the
                    // two-argument overload is the cascade driven by the user.
                    SetChildrenState(nodInfo.childNodeList);
                }
            }
        }
        /// <summary>
        /// 设置子节点状态
        /// </summary>
        /// <param name="nodInfoList"></param>
        private void SetChildrenState(IBusinessDataSetObject<TreeNodeInfo> nodInfoList)
        {
            foreach (TreeNodeInfo nodInfo in nodInfoList.list)
            {
                if (nodInfo.isNeedDown)
                {
                    nodInfo.SelectState = SelectStateType.disable;
                }
                else
                {
                    bool result = ValidateNodeInfo(nodInfo);
                    if (result)
                    {
                        nodInfo.SelectState = SelectStateType.nonSelected;
                    }
                    else
                    {
                        // An invalid expression or reference is marked unKnown. That keeps it out
                        // of the downward cascade and, because it can never become selected, out
                        // of GetBatchDownList.
                        nodInfo.SelectState = SelectStateType.unKnown;
                        if (nodInfo.nodeData is Reference)
                        {
                            // An invalid reference also marks its parent unKnown. Parents are
                            // visited before their children, so this mark is not overwritten later
                            // in the same walk.
                            nodInfo.Parent.SelectState = SelectStateType.unKnown;
                        }
                    }
                }
                if (nodInfo.childNodeList.list.Count > 0)
                {
                    SetChildrenState(nodInfo.childNodeList);
                }
            }
        }
        /// <summary>
        /// 校验节点信息
        /// </summary>
        /// <param name="tmpNode"></param>
        /// <returns></returns>
        private bool ValidateNodeInfo(TreeNodeInfo tmpNode)
        {
            bool result = true;
            // Only Expression and Reference nodes are checked. Any other node type, and a null
            // nodeData, which fails both type tests, counts as valid.
            if (tmpNode.nodeData is Expression)
            {
                if (!(tmpNode.nodeData as Expression).IsValidate)
                {
                    result = false;
                }
            }
            else if (tmpNode.nodeData is Reference)
            {
                if (!(tmpNode.nodeData as Reference).IsValidate)
                {
                    result = false;
                }
            }
            return result;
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
                // Disable and unKnown nodes keep their state, but their children are still
                // visited. Ticking a root can therefore tick grandchildren that sit below an
                // unKnown node.
                if (nodInfo.SelectState != SelectStateType.disable && nodInfo.SelectState != SelectStateType.unKnown)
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
            // The cast gives null for a root, or for a Parent that is not a TreeNodeInfo, and that
            // ends the upward walk. States other than selected and nonSelected never move upward.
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
            // For a non-expression parent whose children A and B are both selected, unticking A
            // finds B still selected, so setFlag turns false and the parent stays ticked.
            // Unticking B afterwards clears the parent and repeats the check one level up.
            bool setFlag = true;
            foreach (TreeNodeInfo node in nodParent.childNodeList.list)
            {
                if (node.SelectState == SelectStateType.selected)
                {
                    setFlag = false;
                    break;
                }
            }
            // An expression parent is unticked as soon as one child is unticked, even while other
            // children stay ticked; any other parent is unticked only when none of its children is
            // selected.
            if (nodParent.nodeData is Expression || setFlag)
            {
                // Only a parent that is currently selected changes. A disable or unKnown parent
                // stays as it is, and the walk stops there.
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
            // Ticking a child never ticks an expression parent. The upward walk stops at that
            // parent, so the expression's ancestors stay unchanged.
            if (!(nodParent.nodeData is Expression))
            {
                if (nodParent.SelectState == SelectStateType.nonSelected)
                {
                    nodParent.SelectState = SelectStateType.selected;
                }
                // A parent that is disable or unKnown keeps its state, but the walk still climbs
                // past it to the next ancestor.
                SetParentState(nodParent, SelectStateType.selected);
            }
        }

        /// <summary>
        /// 获取待下载的信息
        /// </summary>
        /// <param name="ruleList"></param>
        /// <param name="ruleVerifyList"></param>
        /// <param name="expList"></param>
        /// <param name="referenceList"></param>
        /// <param name="treeNodeInfoList"></param>
        private void GetBatchDownList(IBusinessDataSetObject<PrileVex.AM.Models.Rule.Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList, IBusinessDataSetObject<Expression> expList, IBusinessDataSetObject<Reference> referenceList, IBusinessDataSetObject<TreeNodeInfo> treeNodeInfoList)
        {
            // The walk is pre-order and searches every node's subtree, whether or not the node
            // itself is selected. A selected node whose nodeData is none of the four types adds
            // nothing.
            foreach (TreeNodeInfo nodInfo in treeNodeInfoList.list)
            {
                if (nodInfo.SelectState == SelectStateType.selected)
                {
                    // The checks run in this order and the first match decides the list, so each
                    // selected node is added at most once.
                    if (nodInfo.nodeData is PrileVex.AM.Models.Rule.Rule)
                    {
                        ruleList.list.Add(nodInfo.nodeData as PrileVex.AM.Models.Rule.Rule);
                    }
                    else if (nodInfo.nodeData is RuleVerify)
                    {
                        ruleVerifyList.list.Add(nodInfo.nodeData as RuleVerify);
                    }
                    else if (nodInfo.nodeData is Expression)
                    {
                        expList.list.Add(nodInfo.nodeData as Expression);
                    }
                    else if (nodInfo.nodeData is Reference)
                    {
                        referenceList.list.Add(nodInfo.nodeData as Reference);
                    }
                }
                if (nodInfo.childNodeList.list.Count > 0)
                {
                    GetBatchDownList(ruleList, ruleVerifyList, expList, referenceList, nodInfo.childNodeList);
                }
            }
        }
        #endregion
    }
}
