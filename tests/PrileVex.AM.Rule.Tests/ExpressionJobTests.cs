using System;
using System.Linq;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.Helper;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;
using Xunit;
using Expression = PrileVex.AM.Models.Rule.Expression;

namespace PrileVex.AM.Rule.Tests
{
    /// <summary>
    /// 稽核表达式的作业（J18-J30）中不经界面的部分：表达式控制器、页面取数与应用服务的替身。
    /// 写入的表达式挂在不存在的方法编号（EJT-…）下，结束时删除，不影响种子数据。
    /// </summary>
    public class ExpressionJobTests
    {
        /// <summary>
        /// xUnit builds the class anew for each test, so every test gets its own controller and
        /// service.
        /// </summary>
        private readonly ExpController expController = new ExpController();
        private readonly IRuleService ruleService = new RuleService();

        // J20：Fmis取数（宿主页面）按会话的财务服务器和单位取回公式
        [Fact]
        public void FmisFetchGivesTheFormulaOfTheSignedInUnit()
        {
            // The request is built from the session: the financial server address, the unit code
            // and the current user id, with UserChar fixed to "s".
            FmisSetFetchResult fetched = FmisSetFetchCaller.GetFmisFetchExpression(new FmisSetFetchParam
            {
                Host = SystemContextProxy.Instance.FmisSvrAddress,
                CurrentCompanyDB = SystemContextProxy.Instance.UnitCode,
                UserChar = "s",
                UserCode = SystemContextProxy.Instance.CurrentUser.userId
            });

            Assert.True(fetched.IsGetResult);
            // These expected values are the seeded formula for unit MAIN.
            Assert.Equal("FMIS-MAIN-1001", fetched.FormulaId);
            Assert.Equal("MAIN 库存现金 期末余额", fetched.Bdssqlzw);
        }

        // J25：没有重叠时表达式控制器的检查通过（不提示）
        [Theory]
        [InlineData("company", "V001", "2024-01-01", "C001,C002")]
        [InlineData("range", "V005", "2024-01-01", "AR02")]
        [InlineData("date", "V001", "2024-01-02", null)]
        public void ScopeWithoutOverlapPassesTheControllerChecks(string kind, string verifyId, string date, string scope)
        {
            // GetRuleVerify loads the method, and GetExpressionList loads its expressions, which
            // each check compares against the date and scope.
            IBusinessDataSetObject<Expression> list = expController.GetExpressionList(expController.GetRuleVerify(verifyId));

            // kind selects the check: "company" turns "C001,C002" into two companies, "range"
            // passes the range id, and anything else checks all companies with a null third
            // argument.
            bool passed = kind == "company" ? expController.CheckExpApplyDateByCompany(list, date, Companies(scope))
                : kind == "range" ? expController.CheckExpApplyRangeByRangeId(list, date, scope)
                : expController.CheckExpApplyDateByAllCompany(list, date, null);

            Assert.True(passed);
        }

        // J25：替换提示最多列出三个表达式
        [Fact]
        public void ReplacePromptNamesAtMostThreeExpressions()
        {
            BusinessDataSetObject<Expression> list = new BusinessDataSetObject<Expression>();
            foreach (string content in new[] { "甲", "乙", "丙", "丁" })
            {
                list.list.Add(new Expression { expContent = content });
            }

            // Four expressions are given, and the prompt joins only the first three with "、", so 丁
            // is dropped.
            Assert.Equal("甲、乙、丙", expController.GetAlertMsg(list));
        }

        // J28：停用把选定日期存下，启用清除停用
        [Fact]
        public void StoppedExpressionKeepsItsStopDateAndStartsAgain()
        {
            Expression expression = NewExpression(new RuleVerify { verifyId = "EJT-V28", xtdwId = "MAIN" }, "EJT-E28");
            try
            {
                ruleService.SaveExpression(expression);
                BusinessDataSetObject<Expression> selected = new BusinessDataSetObject<Expression>();
                // The stored copy is read back and given a stop date before StopExpression, which
                // must keep that date.
                selected.list.Add(ruleService.GetExpression(string.Empty, "EJT-E28"));
                selected.list[0].stopDate = new DateTime(2025, 3, 31);

                expController.StopExpression(selected);

                Expression stopped = ruleService.GetExpression(string.Empty, "EJT-E28");
                Assert.True(stopped.isStop);
                Assert.Equal(new DateTime(2025, 3, 31), stopped.stopDate);

                // StartExpression is given the same object that was stopped, and the two asserts
                // below show that it clears isStop both in the store and on that object.
                expController.StartExpression(selected.list[0]);

                Assert.False(ruleService.GetExpression(string.Empty, "EJT-E28").isStop);
                Assert.False(selected.list[0].isStop);
            }
            finally
            {
                // Deleting in finally removes the expression even when an assertion fails.
                ruleService.DeleteExpression(expression);
            }
        }

        // J30：规则编辑器的“参照”列出取数方式为参照的项，其参照带名称，参照值按参照取出
        [Fact]
        public void ReferenceItemOfAnExpressionOpensWithItsValues()
        {
            Expression expression = expController.GetExpressionList(expController.GetRuleVerify("V001")).list.Single(e => e.expId == "E001");

            // Exactly one item of E001 must have fetchType 3, and its reference must already carry
            // its name.
            ExpressionItem item = Assert.Single(expression.expressionItemList.list, i => i.fetchType == 3);
            Assert.Equal("库存现金限额", item.reference.referenceName);
            // The values are loaded by RuleController from the item's reference; the seed data
            // holds two of them.
            IBusinessDataSetObject<ReferenceValue> values = new RuleController().GetReferenceValueList(item.reference);
            Assert.Equal(2, values.list.Count);
        }

        private static IBusinessDataSetObject<Company> Companies(string ids)
        {
            BusinessDataSetObject<Company> list = new BusinessDataSetObject<Company>();
            // The ids are split on ',' with no trimming, and only companyId is filled in.
            foreach (string id in ids.Split(','))
            {
                list.list.Add(new Company { companyId = id });
            }
            return list;
        }

        // 如 ExpController.AddExpression 所建：新增状态，今天启用，适用全部单位，单位取自方法
        private static Expression NewExpression(RuleVerify verify, string expId)
        {
            Expression expression = Expression.GetNewInstance();
            expression.verifyId = verify.verifyId;
            expression.expId = expId;
            expression.applyBeginDate = DateTime.Today;
            expression.isApplyAllComp = true;
            expression.xtdwId = verify.xtdwId;
            expression.formula = "A > B";
            // The NEW_STATE state makes SaveExpression store it as a new expression.
            expression.bod.state = BusinessObjectState.NEW_STATE;
            return expression;
        }
    }
}
