/*
 * Defines the controller contract for editing rule expressions under a RuleVerify, with the
 * expression views sharing one IRuleViewModel. Callers load or fetch expression lists and open the
 * add, modify, save-as and view windows. A formula is built piece by piece with the Add*ToFormula,
 * Move and Delete item members, then checked and applied. Validation members cover names,
 * formulas, apply ranges, apply dates and whether an expression may be deleted. Several window
 * members take an OnComplete callback instead of returning a result.
 */
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO.Generic;
using static PrileVex.AM.Rule.View.ExpEditorView;

namespace PrileVex.AM.Rule.Controller.Interface
{
    public interface IExpController : IControlBase
    {
        /// <summary>
        /// 规则表达式编辑界面的ViewModel
        /// </summary>
        IRuleViewModel ViewModel { get; set; }

        /// <summary>
        /// Returns nothing; GetExpressionList is the member that hands the list back to the caller.
        /// </summary>
        void LoadExpressionList(RuleVerify ruleVerify);
        void AddExpression(RuleVerify ruleVerify);
        void AddFileQueryExpression(RuleVerify ruleVerify);
        void ModifyExpression(RuleVerify ruleVerify, Expression expression);
        void DeleteExpression(Expression expression);
        void SaveAsExpression(RuleVerify ruleVerify, Expression expression);

        /// <summary>
        /// Stopping works on a whole set of expressions, while StartExpression takes a single one.
        /// </summary>
        void StopExpression(IBusinessDataSetObject<Expression> expressionList);
        void StartExpression(Expression expression);

        void ModifyExpItemName(ExpressionItem expressionItem);

        void SetApplyCompanyList();
        void SetApplyRange(OnComplete onComplete);
        /// <summary>
        /// Same as the one-argument overload, plus an isSee flag.
        /// </summary>
        void SetApplyRange(OnComplete onComplete, bool isSee);

        void SetFetchExp();  //修改表达式时，取数界面初始化数据源

        bool CheckFormulaIsOk();

        void MoveItemUp(ExpressionItem expItem);
        void MoveItemDown(ExpressionItem expItem);

        void MoveCheckItemUp(ListCheckConditionItem checkItem);
        void MoveCheckItemDown(ListCheckConditionItem checkItem);

        void DeleteOneExpressionItem(ExpressionItem expItem);
        void DeleteAllExpressionItem();

        void AddFmisFetchToFormula();
        void AddConstToFormula(string constText);
        void AddReferenceToFormula(Models.Rule.Reference reference);
        void AddRatioFetchToFormula(Models.External.RatioFetch ratioFetch);

        void ShowRatioSelect(OnComplete onComplete);
        void ShowReferenceSelect(OnComplete onComplete);

        /// <summary>
        /// The operator arrives as a plain string, like the constant text passed to
        /// AddConstToFormula.
        /// </summary>
        void AddOperaToFormula(string opera);
        void ApplyFormulaChange();

        void AddExpAnalyseItem();
        void ModifyExpAnalyseItem(ExpAnalyseItem expAnalyseItem);
        void DeleteExpAnalyseItem(ExpAnalyseItem expAnalyseItem);
        /// <summary>
        /// Checks a formula passed in as a string, unlike CheckFormulaIsOk, which takes no
        /// argument.
        /// </summary>
        bool CheckAnalyseItemFormulaIsOk(string enExp);

        BusinessDataSetObject<Expression> GetExpressionList(RuleVerify ruleVerify);
        void SaveOrUpdateExpression();

        void UpdateFileQueryExpression();
        void ModifyFileQueryExpression(Expression expression);

        /// <summary>
        /// These ModifyExpression overloads add a window type, an OnComplete callback, or both.
        /// </summary>
        void ModifyExpression(RuleVerify ruleVerify, Expression expression, ExpEditorViewWindowType windowType);
        void ModifyExpression(RuleVerify ruleVerify, Expression expression, ExpEditorViewWindowType windowType, OnComplete onComplete);
        void ModifyExpression(RuleVerify ruleVerify, Expression expression, OnComplete complete);

        bool ValidateApplyRangeByExp(string expId);

        string GetConditonName(string querySchemeId);

        string GetQueryExpFullName(string queryExpId);

        void DownExpList(BusinessDataSetObject<Expression> expList);

        /// <summary>
        /// Returns a bool and also takes an OnComplete callback. The per-company variant below
        /// takes an explicit company list instead.
        /// </summary>
        bool CheckExpApplyDateByAllCompany(IBusinessDataSetObject<Expression> expList, string applyBeginDate, OnComplete onComplete);
        bool CheckExpApplyDateByCompany(IBusinessDataSetObject<Expression> expList, string applyBeginDate, IBusinessDataSetObject<Company> companyList);

        bool CheckExpApplyRangeByRangeId(IBusinessDataSetObject<Expression> expList, string applyBeginDate, string rangeId);
        bool IsEditInMainForm();

        bool HasAuditResultByExpId(string expId);

        bool CanDeleteExp(Expression exp);


        RuleVerify GetRuleVerify(string verifyId);

        bool CheckReferenceOfExpItem(Expression exp);

        void SeeExpression(string expID);

        bool CheckFormulaOfListCheck();

        bool ValidateExpName(Expression exp);

        bool ValidateExpNameInModifyForm(Expression exp);

        void updateExpContent();
        void savaAsExpAuditGist(Expression exp);
    }
}
