using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.CustomModels
{
    /// <summary>
    /// A node of the rule tree (稽核内容): the root (no nodeData), a catalog, rule, 稽核方法
    /// (RuleVerify), expression or reference.
    /// </summary>
    public class TreeNodeInfo : AbstractBusinessObject
    {
        // Images of the rule project (PrileVex.AM.Rule, images/AuditManagement/Tree), as a WPF Image.Source path.
        private const string ImageFolder = "/images/AuditManagement/Tree/";

        private IBusinessDataSetObject<TreeNodeInfo> children = new BusinessDataSetObject<TreeNodeInfo>();
        private SelectStateType selectState;

        public string id { get; set; }

        public string name { get; set; }

        public object nodeData { get; set; }

        public TreeNodeInfo Parent { get; set; }

        public IBusinessDataSetObject<TreeNodeInfo> childNodeList
        {
            get { return children; }
            set { children = value ?? new BusinessDataSetObject<TreeNodeInfo>(); }
        }

        public SelectStateType SelectState
        {
            get { return selectState; }
            set
            {
                selectState = value;
                RaisePropertyChanged("SelectState");
            }
        }

        public bool isNeedDown { get; set; }

        public bool isShare { get; set; }

        /// <summary>
        /// The node's icon, from what nodeData is and whether it is stopped: the root and catalogs
        /// share the catalog icon, anything else (a reference) has none.
        /// The code raises "imageSource" after it changes nodeData or its isStop.
        /// </summary>
        public string imageSource
        {
            get
            {
                switch (nodeData)
                {
                    case null:
                    case AbstractCatalog _:
                        return ImageFolder + "catalog.png";
                    case Rule.Rule rule:
                        return Image("rule", rule.isStop);
                    case RuleVerify verify:
                        return Image("verify", verify.isStop);
                    case Expression expression:
                        return Image("expression", expression.isStop);
                    default:
                        return null;
                }
            }
        }

        public override string ToString()
        {
            return name;
        }

        private static string Image(string kind, bool isStop)
        {
            return ImageFolder + kind + (isStop ? "_stop.png" : ".png");
        }
    }
}
