// Stands in for the application server's rule tables (catalogs, rules, methods, expressions, references, apply ranges) and the reads that rebuild their object graphs and trees.
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.Portal.Services.AppServices;
using PrileVex.RIA.Base.BO.Generic;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.ServiceProxy.Store
{
    /// <summary>
    /// 规则分类的存储形式：分类本身没有上级和共享标志，这里补上
    /// </summary>
    internal class RuleCatalogRow : RuleCatalog
    {
        // 上级分类，空为顶级
        public string parentId { get; set; }

        public bool isShare { get; set; }
    }

    /// <summary>
    /// 参照的存储形式：补上下发标志
    /// </summary>
    internal class ReferenceRow : Reference
    {
        public bool isNeedDown { get; set; }
    }

    /// <summary>
    /// 参照值：所属参照、适用公司和适用范围
    /// </summary>
    internal class ReferenceValueRow
    {
        public string referenceId { get; set; }

        public List<string> companyIds { get; set; } = new List<string>();

        public string rangeId { get; set; }
    }

    /// <summary>
    /// 表达式的适用公司
    /// </summary>
    internal class ExpressionCompanyRow
    {
        public string expId { get; set; }

        public string companyId { get; set; }
    }

    /// <summary>
    /// 项目（或项目类型）对稽核方法的引用
    /// </summary>
    internal class VerifyUseRow
    {
        public string verifyId { get; set; }

        public string projectName { get; set; }
    }

    internal partial class DataStore
    {
        public List<RuleCatalogRow> RuleCatalogs { get; set; } = new List<RuleCatalogRow>();

        // rules without their methods; auditGistInfo is kept in AuditGistInfos
        public List<Rule> Rules { get; set; } = new List<Rule>();

        public List<AuditGistInfo> AuditGistInfos { get; set; } = new List<AuditGistInfo>();

        public List<RuleVerify> RuleVerifies { get; set; } = new List<RuleVerify>();

        public List<AskData> AskDatas { get; set; } = new List<AskData>();

        public List<VerifyValueSign> VerifyValueSigns { get; set; } = new List<VerifyValueSign>();

        // expressions without items, analyse items, companies, applyRange and queryOfExp
        public List<Expression> Expressions { get; set; } = new List<Expression>();

        // items without their reference
        public List<ExpressionItem> ExpressionItems { get; set; } = new List<ExpressionItem>();

        public List<ExpAnalyseItem> ExpAnalyseItems { get; set; } = new List<ExpAnalyseItem>();

        public List<ExpressionCompanyRow> ExpressionCompanies { get; set; } = new List<ExpressionCompanyRow>();

        public List<ReferenceRow> References { get; set; } = new List<ReferenceRow>();

        public List<ReferenceValueRow> ReferenceValues { get; set; } = new List<ReferenceValueRow>();

        public List<ReferenceCatalog> ReferenceCatalogs { get; set; } = new List<ReferenceCatalog>();

        public List<ApplyRange> ApplyRanges { get; set; } = new List<ApplyRange>();

        public List<VerifyUseRow> VerifyProjectUses { get; set; } = new List<VerifyUseRow>();

        /// <summary>
        /// Every stored expression (the stored rows themselves), for finding the ones that use a
        /// query condition or query scheme.
        /// </summary>
        public IEnumerable<Expression> AllExpressions()
        {
            return Expressions;
        }

        #region 查找

        internal RuleCatalogRow FindRuleCatalog(string catalogId)
        {
            return RuleCatalogs.FirstOrDefault(c => c.catalogId == catalogId);
        }

        internal Rule FindRule(string ruleId)
        {
            return Rules.FirstOrDefault(r => r.ruleId == ruleId);
        }

        internal RuleVerify FindVerify(string verifyId)
        {
            return RuleVerifies.FirstOrDefault(v => v.verifyId == verifyId);
        }

        internal Expression FindExpression(string expId)
        {
            return Expressions.FirstOrDefault(e => e.expId == expId);
        }

        internal ReferenceRow FindReference(string referenceId)
        {
            return References.FirstOrDefault(r => r.referenceId == referenceId);
        }

        internal ApplyRange FindApplyRange(string rangeId)
        {
            return ApplyRanges.FirstOrDefault(r => r.rangeId == rangeId);
        }

        internal IEnumerable<Rule> RulesOfCatalog(string catalogId)
        {
            return Rules.Where(r => r.ruleCatalogId == catalogId);
        }

        internal IEnumerable<RuleVerify> VerifiesOfRule(string ruleId)
        {
            return RuleVerifies.Where(v => v.ruleId == ruleId);
        }

        internal IEnumerable<Expression> ExpressionsOfVerify(string verifyId)
        {
            return Expressions.Where(e => e.verifyId == verifyId);
        }

        internal IEnumerable<RuleCatalogRow> TopRuleCatalogs()
        {
            return RuleCatalogs.Where(c => string.IsNullOrEmpty(c.parentId) || FindRuleCatalog(c.parentId) == null);
        }

        internal IEnumerable<RuleCatalogRow> ChildRuleCatalogs(string catalogId)
        {
            return RuleCatalogs.Where(c => c.parentId == catalogId);
        }

        /// <summary>
        /// 非一级数据中心只看本单位的、共享的和下发的规则
        /// </summary>
        internal static bool IsVisibleRule(Rule rule)
        {
            if (SystemContextProxy.Instance.IsFirstDataCenter)
            {
                return true;
            }
            return rule.xtdwId == AppServices.Instance.SystemContext.GetUnitCode()
                || rule.isShare
                || rule.isNeedDown
                || rule.isAlreadyDown;
        }

        /// <summary>
        /// 表达式项是否引用了未验证（或已不存在）的参照
        /// </summary>
        internal bool UsesUnvalidatedReference(IEnumerable<ExpressionItem> items)
        {
            foreach (ExpressionItem item in items)
            {
                if (string.IsNullOrEmpty(item.referenceId))
                {
                    continue;
                }
                ReferenceRow reference = FindReference(item.referenceId);
                if (reference == null || !reference.IsValidate)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region 读出对象图

        internal RuleCatalog ReadRuleCatalog(RuleCatalogRow row)
        {
            RuleCatalog catalog = new RuleCatalog();
            catalog.catalogId = row.catalogId;
            catalog.catalogName = row.catalogName;
            catalog.compId = row.compId;
            catalog.dataCenter = row.dataCenter;
            return catalog;
        }

        /// <summary>
        /// 规则及其稽核方法（方法带询证资料、分段和表达式）、分类名称和稽核依据
        /// </summary>
        internal Rule ReadRule(Rule row)
        {
            Rule rule = Copy(row);
            RuleCatalogRow catalog = FindRuleCatalog(row.ruleCatalogId);
            rule.CatalogName = catalog == null ? null : catalog.catalogName;
            rule.auditGistInfo = Copy(AuditGistInfos.FirstOrDefault(g => g.gistId == row.gistId && !string.IsNullOrEmpty(g.gistId)));
            rule.ruleVerifyList = ReadVerifies(row.ruleId, true);
            return rule;
        }

        internal BusinessDataSetObject<RuleVerify> ReadVerifies(string ruleId, bool deep)
        {
            BusinessDataSetObject<RuleVerify> list = new BusinessDataSetObject<RuleVerify>();
            foreach (RuleVerify row in VerifiesOfRule(ruleId))
            {
                list.list.Add(ReadVerify(row, deep));
            }
            return list;
        }

        /// <summary>
        /// 稽核方法；deep 时带询证资料、分段和表达式，否则子列表为空
        /// </summary>
        internal RuleVerify ReadVerify(RuleVerify row, bool deep)
        {
            RuleVerify verify = Copy(row);
            verify.AskDataList = new BusinessDataSetObject<AskData>();
            verify.verifyValueSignList = new BusinessDataSetObject<VerifyValueSign>();
            verify.expressionList = new BusinessDataSetObject<Expression>();
            verify.deleteExpList = new BusinessDataSetObject<Expression>();
            if (deep)
            {
                verify.AskDataList = ReadAskData(row.verifyId);
                verify.verifyValueSignList = ReadValueSigns(row.verifyId);
                verify.expressionList = ReadExpressions(row.verifyId);
            }
            return verify;
        }

        internal BusinessDataSetObject<AskData> ReadAskData(string verifyId)
        {
            return CopyList(AskDatas.Where(a => a.verifyId == verifyId));
        }

        internal BusinessDataSetObject<VerifyValueSign> ReadValueSigns(string verifyId)
        {
            return CopyList(VerifyValueSigns.Where(s => s.verifyId == verifyId).OrderBy(s => s.sequenceIndex));
        }

        internal BusinessDataSetObject<Expression> ReadExpressions(string verifyId)
        {
            BusinessDataSetObject<Expression> list = new BusinessDataSetObject<Expression>();
            foreach (Expression row in ExpressionsOfVerify(verifyId))
            {
                list.list.Add(ReadExpression(row));
            }
            return list;
        }

        /// <summary>
        /// 表达式及其表达式项（带参照）、分析项、适用公司和适用范围
        /// </summary>
        internal Expression ReadExpression(Expression row)
        {
            Expression exp = Copy(row);
            exp.expressionItemList = ReadExpressionItems(row.expId);
            exp.expAnalyseItemList = CopyList(ExpAnalyseItems.Where(a => a.expId == row.expId));
            exp.companyList = ReadCompanies(ExpressionCompanies.Where(c => c.expId == row.expId).Select(c => c.companyId));
            exp.validCompanyList = new BusinessDataSetObject<Company>();
            exp.applyRange = Copy(FindApplyRange(row.rangeId));
            exp.queryOfExp = null;
            return exp;
        }

        internal BusinessDataSetObject<ExpressionItem> ReadExpressionItems(string expId)
        {
            BusinessDataSetObject<ExpressionItem> list = CopyList(ExpressionItems.Where(i => i.expId == expId).OrderBy(i => i.expItemNo));
            foreach (ExpressionItem item in list.list)
            {
                ReferenceRow reference = FindReference(item.referenceId);
                item.reference = reference == null ? null : ReadReference(reference);
            }
            return list;
        }

        /// <summary>
        /// 参照本身，不带参照值
        /// </summary>
        internal Reference ReadReference(ReferenceRow row)
        {
            Reference reference = new Reference();
            reference.referenceId = row.referenceId;
            reference.referenceName = row.referenceName;
            reference.refCatalogId = row.refCatalogId;
            reference.IsValidate = row.IsValidate;
            return reference;
        }

        internal BusinessDataSetObject<ReferenceValue> ReadReferenceValues(string referenceId)
        {
            BusinessDataSetObject<ReferenceValue> list = new BusinessDataSetObject<ReferenceValue>();
            foreach (ReferenceValueRow row in ReferenceValues.Where(v => v.referenceId == referenceId))
            {
                ReferenceValue value = new ReferenceValue();
                value.companyList = ReadCompanies(row.companyIds);
                value.applyRange = Copy(FindApplyRange(row.rangeId));
                list.list.Add(value);
            }
            return list;
        }

        /// <summary>
        /// 按公司编号取公司；公司表里没有的只带编号
        /// </summary>
        internal BusinessDataSetObject<Company> ReadCompanies(IEnumerable<string> companyIds)
        {
            BusinessDataSetObject<Company> list = new BusinessDataSetObject<Company>();
            foreach (string companyId in companyIds)
            {
                Company company = Copy(Companies.FirstOrDefault(c => c.companyId == companyId));
                if (company == null)
                {
                    company = new Company();
                    company.companyId = companyId;
                }
                list.list.Add(company);
            }
            return list;
        }

        #endregion

        #region 树

        /// <summary>
        /// 树的种类：稽核内容树（到稽核方法），批量下发树（到表达式和参照），共享树（到表达式）
        /// </summary>
        internal enum RuleTreeKind
        {
            Full,
            BatchDown,
            Share
        }

        /// <summary>
        /// 顶级分类节点的列表，顶级节点没有 Parent
        /// </summary>
        internal BusinessDataSetObject<TreeNodeInfo> ReadCatalogTree(RuleTreeKind kind)
        {
            BusinessDataSetObject<TreeNodeInfo> list = new BusinessDataSetObject<TreeNodeInfo>();
            foreach (RuleCatalogRow row in TopRuleCatalogs())
            {
                list.list.Add(MakeCatalogNode(row, null, kind, new HashSet<string>()));
            }
            return list;
        }

        private TreeNodeInfo MakeCatalogNode(RuleCatalogRow row, TreeNodeInfo parent, RuleTreeKind kind, HashSet<string> done)
        {
            done.Add(row.catalogId);
            TreeNodeInfo node = TreeHelper.MakeTreeNodeInfo(ReadRuleCatalog(row));
            node.Parent = parent;
            node.isShare = row.isShare;
            foreach (RuleCatalogRow child in ChildRuleCatalogs(row.catalogId))
            {
                if (!done.Contains(child.catalogId))
                {
                    node.childNodeList.list.Add(MakeCatalogNode(child, node, kind, done));
                }
            }
            foreach (Rule rule in RulesOfCatalog(row.catalogId).Where(IsVisibleRule))
            {
                node.childNodeList.list.Add(MakeRuleNode(rule, node, kind));
            }
            // 分类下的内容都已下发（或待下发）时，分类也算已下发
            node.isNeedDown = node.childNodeList.list.Count > 0 && node.childNodeList.list.All(n => n.isNeedDown);
            return node;
        }

        private TreeNodeInfo MakeRuleNode(Rule row, TreeNodeInfo parent, RuleTreeKind kind)
        {
            Rule rule = ReadRule(row);
            TreeNodeInfo node = TreeHelper.MakeTreeNodeInfo(rule);
            node.Parent = parent;
            foreach (RuleVerify verify in rule.ruleVerifyList.list)
            {
                TreeNodeInfo verifyNode = TreeHelper.MakeTreeNodeInfo(verify);
                verifyNode.Parent = node;
                node.childNodeList.list.Add(verifyNode);
                if (kind == RuleTreeKind.Full)
                {
                    continue;
                }
                foreach (Expression exp in verify.expressionList.list)
                {
                    TreeNodeInfo expNode = TreeHelper.MakeTreeNodeInfo(exp);
                    expNode.Parent = verifyNode;
                    verifyNode.childNodeList.list.Add(expNode);
                    if (kind == RuleTreeKind.BatchDown)
                    {
                        AddReferenceNodes(expNode, exp);
                    }
                }
            }
            return node;
        }

        private void AddReferenceNodes(TreeNodeInfo expNode, Expression exp)
        {
            HashSet<string> added = new HashSet<string>();
            foreach (ExpressionItem item in exp.expressionItemList.list)
            {
                ReferenceRow row = FindReference(item.referenceId);
                if (row == null || !added.Add(row.referenceId))
                {
                    continue;
                }
                TreeNodeInfo refNode = TreeHelper.MakeTreeNodeInfo(ReadReference(row));
                refNode.Parent = expNode;
                refNode.isNeedDown = row.isNeedDown;
                expNode.childNodeList.list.Add(refNode);
            }
        }

        #endregion
    }
}
