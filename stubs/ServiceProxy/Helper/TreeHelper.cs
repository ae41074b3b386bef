// Stands in for the application server library's tree helper, which wraps a business object in a rule-tree node.
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.ServiceProxy.Helper
{
    public static class TreeHelper
    {
        /// <summary>
        /// 节点：id、显示名称、节点数据、空的子节点列表，以及数据上的下发和共享标志；不设 Parent
        /// </summary>
        public static TreeNodeInfo MakeTreeNodeInfo(AbstractBusinessObject data)
        {
            TreeNodeInfo node = new TreeNodeInfo();
            node.nodeData = data;
            if (data is RuleCatalog)
            {
                RuleCatalog catalog = (RuleCatalog)data;
                node.id = catalog.catalogId;
                node.name = catalog.catalogName;
            }
            else if (data is Rule)
            {
                Rule rule = (Rule)data;
                node.id = rule.ruleId;
                node.name = rule.ruleName;
                node.isNeedDown = rule.isNeedDown || rule.isAlreadyDown;
                node.isShare = rule.isShare;
            }
            else if (data is RuleVerify)
            {
                RuleVerify verify = (RuleVerify)data;
                node.id = verify.verifyId;
                node.name = verify.verifyName;
                node.isNeedDown = verify.isNeedDown || verify.isAlreadyDown;
                node.isShare = verify.isShare;
            }
            else if (data is Expression)
            {
                Expression exp = (Expression)data;
                node.id = exp.expId;
                node.name = string.IsNullOrEmpty(exp.ExpName) ? (exp.expContent ?? exp.formula) : exp.ExpName;
                node.isNeedDown = exp.isNeedDown || exp.isAlreadyDown;
                node.isShare = exp.isShare;
            }
            else if (data is Reference)
            {
                Reference reference = (Reference)data;
                node.id = reference.referenceId;
                node.name = reference.referenceName;
            }
            return node;
        }
    }
}
