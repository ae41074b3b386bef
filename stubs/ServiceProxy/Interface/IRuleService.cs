// Stands in for the application server's rule service contract (稽核规则服务).
using System;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Project;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IRuleService
    {
        #region 树和分类

        IBusinessDataSetObject<TreeNodeInfo> GetRuleVerifyFullTree();

        IBusinessDataSetObject<TreeNodeInfo> GetRuleVerifyFullTree(string serverUrl);

        IBusinessDataSetObject<TreeNodeInfo> GetBatchDownTree();

        IBusinessDataSetObject<TreeNodeInfo> GetShareTree();

        string GetCatalogNameById(string catalogId);

        ReferenceCatalog GetReferenceCatalogByName(string name);

        void SaveReferenceCatalog(ReferenceCatalog catalog);

        void SaveSchemeCatalog(SchemeCatalog catalog);

        bool CastCatalogLevel();

        bool CastBillQuery();

        #endregion

        #region 稽核规则

        IBusinessDataSetObject<Rule> GetRuleList(string catalogId);

        IBusinessDataSetObject<Rule> GetRuleList(RuleCatalog catalog);

        Rule GetRule(string ruleId);

        Rule GetRuleDetail(string serverUrl, string ruleId);

        string GetMaxRuleNO();

        int ValidatetimeRuleNOAndName(Rule rule, int mode);

        bool CanModifyRule(Rule rule);

        void SaveRule(Rule rule);

        string DeleteRule(Rule rule);

        void DisableRule(string ruleId, DateTime stopDate);

        void EnableRule(string ruleId);

        void StopRule(Rule rule);

        void StartRule(Rule rule);

        void DownRule(Rule rule);

        IBusinessDataSetObject<Rule> QueryRule(RuleQuery ruleQuery);

        #endregion

        #region 稽核方法

        IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(string ruleId);

        IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(Rule rule);

        IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(string serverUrl, Rule rule, bool flag);

        RuleVerify GetRuleVerify(string verifyId);

        void SaveRuleVerify(RuleVerify ruleVerify);

        void DeleteRuleVerify(RuleVerify ruleVerify);

        bool CanDeleteRuleVerify(string verifyId);

        void DisableRuleVerify(string verifyId, DateTime stopDate);

        void EnableRuleVerify(string verifyId);

        void DownRuleVerify(RuleVerify ruleVerify);

        void DownVerifyList(BusinessDataSetObject<RuleVerify> verifyList);

        IBusinessDataSetObject<AskData> GetAskDataListByVerifyID(string verifyId);

        IBusinessDataSetObject<AskData> GetAskDataListByVerifyID(string serverUrl, string verifyId);

        IBusinessDataSetObject<VerifyValueSign> GetVerifyValueSignList(RuleVerify ruleVerify);

        IBusinessDataSetObject<VerifyValueSign> GetVerifyValueSignList(string serverUrl, RuleVerify ruleVerify);

        #endregion

        #region 稽核表达式

        IBusinessDataSetObject<Expression> GetExpressionList(string verifyId, bool flag);

        IBusinessDataSetObject<Expression> GetExpressionList(string serverUrl, RuleVerify ruleVerify, bool flag);

        Expression GetExpression(string serverUrl, string expId);

        IBusinessDataSetObject<ExpressionItem> GetExpressionItemListByExpId(string expId);

        void SaveExpression(Expression expression);

        void SaveExpressionList(IBusinessDataSetObject<Expression> expressionList);

        void DeleteExpression(Expression expression);

        bool CanDeleteExp(Expression expression);

        void StopExpression(Expression expression);

        void EnableExpression(string expId);

        void DownExpList(BusinessDataSetObject<Expression> expressionList);

        IBusinessDataSetObject<Expression> GetExpByApplyDate(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate);

        IBusinessDataSetObject<Expression> GetExpByApplyCompanyList(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate, IBusinessDataSetObject<Company> companyList);

        IBusinessDataSetObject<Expression> GetExpByApplyRange(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate, string rangeId);

        bool ValidateApplyRangeByExp(string expId);

        bool ValidateExpName(Expression expression);

        string CheckFormula(string formula, int expType);

        bool CheckReferenceOfExpItem(Expression expression);

        bool HasAuditResultByExpId(string expId);

        #endregion

        #region 引用：参照和适用范围

        int IsExistReference(string referenceId);

        int GetMaxRefVal();

        Reference GetReferenceById(string serverUrl, string referenceId);

        IBusinessDataSetObject<ReferenceValue> GetReferenceValueList(Reference reference);

        IBusinessDataSetObject<ReferenceValue> GetReferenceValueList(string serverUrl, Reference reference);

        void SaveReference(Reference reference);

        bool IsExistApplyRange(string rangeId);

        int GetMaxApplyRangeValue();

        ApplyRange GetApplyRangeById(string serverUrl, string rangeId);

        void SaveApplyRange(ApplyRange applyRange);

        #endregion

        #region 下发和共享

        void BatchDown(IBusinessDataSetObject<Rule> ruleList, IBusinessDataSetObject<RuleVerify> verifyList, IBusinessDataSetObject<Expression> expressionList, IBusinessDataSetObject<Reference> referenceList);

        void ShareSelection(IBusinessDataSetObject<AuditID> catalogIds, IBusinessDataSetObject<AuditID> ruleIds, IBusinessDataSetObject<AuditID> verifyIds, IBusinessDataSetObject<AuditID> expIds);

        #endregion
    }
}
