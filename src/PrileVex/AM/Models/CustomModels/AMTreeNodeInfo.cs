using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.CustomModels
{
    /// <summary>
    /// A node of the tree that picks 稽核方法: a RuleCatalog, Rule or RuleVerify.
    /// </summary>
    public class AMTreeNodeInfo : AbstractBusinessObject
    {
        private AMSelectStateType selectState;

        public object TreeNodeData { get; set; }

        public string TreeNodeShowName { get; set; }

        public BusinessDataSetObject<AMTreeNodeInfo> ChildNodeList { get; set; } = new BusinessDataSetObject<AMTreeNodeInfo>();

        public AMSelectStateType SelectState
        {
            get { return selectState; }
            set
            {
                selectState = value;
                RaisePropertyChanged("SelectState");
            }
        }
    }
}
