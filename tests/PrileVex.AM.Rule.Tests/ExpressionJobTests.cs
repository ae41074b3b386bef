using System;
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Common.Enum;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.AM.Models;
using PrileVex.AM.Models.External;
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
    /// 稽核表达式的作业（J18-J30）中不经界面的部分：表达式控制器、公式、页面取数与应用服务的替身。
    /// 写入的表达式挂在不存在的方法编号（EJT-…）下，结束时删除，不影响种子数据。
    /// </summary>
    public class ExpressionJobTests
    {
        private readonly ExpController expController = new ExpController();
        private readonly IRuleService ruleService = new RuleService();

        // J18：各处的类型代码与 ExpTypeConstant 一致，本模块新建的方法（是否型）用公式编辑器
        [Theory]
        [InlineData("EXPRESULTTYPE.NULL", ExpTypeConstant.Default, EXPRESULTTYPE.NULL)]
        [InlineData("RULE_TYPE_ANALYSE", ExpTypeConstant.Boolean, RuleUtil.RULE_TYPE_ANALYSE)]
        [InlineData("ExpType.ExpTypeVerify", ExpTypeConstant.Boolean, (int)ExpType.ExpTypeVerify)]
        [InlineData("RULE_TYPE_CALC", ExpTypeConstant.Number, RuleUtil.RULE_TYPE_CALC)]
        [InlineData("RULE_TYPE_QUERY", ExpTypeConstant.List, RuleUtil.RULE_TYPE_QUERY)]
        [InlineData("RULE_TYPE_FILE", ExpTypeConstant.FileQuery, RuleUtil.RULE_TYPE_FILE)]
        [InlineData("RULE_TYPE_QUAY_REPORT", ExpTypeConstant.PZQuery, RuleUtil.RULE_TYPE_QUAY_REPORT)]
        [InlineData("RULE_TYPE_QUAY_GENLEDGER", ExpTypeConstant.KMHZQuery, RuleUtil.RULE_TYPE_QUAY_GENLEDGER)]
        [InlineData("RULE_TYPE_QUAY_LEAFLEDGER", ExpTypeConstant.MXZQuery, RuleUtil.RULE_TYPE_QUAY_LEAFLEDGER)]
        [InlineData("RULE_TYPE_LIST", ExpTypeConstant.ListCheck, RuleUtil.RULE_TYPE_LIST)]
        [InlineData("ExpType.ExpTypeQuery", ExpTypeConstant.ListCheck, (int)ExpType.ExpTypeQuery)]
        [InlineData("ExpTypeEnum.QueryExp", ExpTypeConstant.ListCheck, (int)CommonEnum.ExpTypeEnum.QueryExp)]
        public void TypeCodesAgreeWithTheExpressionTypeConstants(string name, ExpTypeConstant constant, int code)
        {
            Assert.True((int)constant == code, name + " 应为 " + (int)constant);
        }

        // J18：新增的表达式（新增状态，方法的单位）保存后列在其方法下，且属本单位（可修改，不是只读）
        [Fact]
        public void AddedExpressionIsListedUnderItsMethodAsOwnUnits()
        {
            RuleVerify verify = new RuleVerify { verifyId = "EJT-V18", verifyName = "新增表达式", expType = RuleUtil.RULE_TYPE_ANALYSE, xtdwId = "MAIN" };
            Expression expression = NewExpression(verify, "EJT-E18");
            try
            {
                ruleService.SaveExpression(expression);

                Expression saved = Assert.Single(expController.GetExpressionList(verify).list);
                Assert.Equal("EJT-E18", saved.expId);
                Assert.Equal(SystemContextProxy.Instance.UnitCode, saved.xtdwId);
                Assert.Equal(new[] { "A", "B" }, saved.expressionItemList.list.Select(i => i.expItemName));
            }
            finally
            {
                ruleService.DeleteExpression(expression);
            }
        }

        // J19/J20：Fmis取数（宿主页面）按会话的财务服务器和单位取回公式，表达式项显示其中文；编辑器拼出的公式按方法类型验证
        [Fact]
        public void FetchedItemsMakeAFormulaThatPassesTheCheckOfItsMethod()
        {
            FmisSetFetchResult fetched = FmisSetFetchCaller.GetFmisFetchExpression(new FmisSetFetchParam
            {
                Host = SystemContextProxy.Instance.FmisSvrAddress,
                CurrentCompanyDB = SystemContextProxy.Instance.UnitCode,
                UserChar = "s",
                UserCode = SystemContextProxy.Instance.CurrentUser.userId
            });
            Assert.True(fetched.IsGetResult);
            Assert.Equal("FMIS-MAIN-1001", fetched.FormulaId);
            ExpressionItem fetch = new ExpressionItem { fetchType = 1, formula = new FmisFormula { bdszw = fetched.Bdssqlzw } };
            ExpressionItem constant = new ExpressionItem { fetchType = 4, constantValue = 50000 };
            Assert.Equal("MAIN 库存现金 期末余额", fetch.formulaComment);
            Assert.Equal("50000", constant.formulaComment);

            string formula = FormulaParser.UnparseFormula(new List<string> { FormulaParser.IntToOrderString(1), ">", FormulaParser.IntToOrderString(2) });

            Assert.Equal("A > B", formula);
            Assert.Equal(string.Empty, ruleService.CheckFormula(formula, RuleUtil.RULE_TYPE_ANALYSE));
            Assert.Equal("结果应为数值，不能是判断条件。", ruleService.CheckFormula(formula, RuleUtil.RULE_TYPE_CALC));
        }

        // J20：验证拒绝不成立的公式（由编辑器的项和运算符拼成），并说明原因
        [Theory]
        [InlineData("( A > B", RuleUtil.RULE_TYPE_ANALYSE, "缺少右括号“)”。")]
        [InlineData("A > B )", RuleUtil.RULE_TYPE_ANALYSE, "多余的右括号“)”。")]
        [InlineData("A + B", RuleUtil.RULE_TYPE_ANALYSE, "结果应为判断条件，请使用比较运算符。")]
        [InlineData("A >", RuleUtil.RULE_TYPE_ANALYSE, "表达式不完整，“>”后缺少运算对象。")]
        [InlineData("A > B and C", RuleUtil.RULE_TYPE_ANALYSE, "逻辑运算“and”两侧应为判断条件。")]
        [InlineData("A B", RuleUtil.RULE_TYPE_CALC, "“A”与“B”之间缺少运算符。")]
        public void CheckRefusesAFormulaThatDoesNotHold(string tokens, int expType, string reason)
        {
            string formula = FormulaParser.UnparseFormula(tokens.Split(' ').ToList());

            Assert.Equal(reason, ruleService.CheckFormula(formula, expType));
        }

        // J22：分析项的公式按计算型验证，且其中每项都是表达式的项（否则编辑器提示“分析项中有不存在的表达式项”）
        [Fact]
        public void AnalysisItemsOfTheSeedNameItemsOfTheirExpressionAndPassTheCheck()
        {
            Expression expression = expController.GetExpressionList(expController.GetRuleVerify("V001")).list.Single(e => e.expId == "E001");

            ExpAnalyseItem item = Assert.Single(expression.expAnalyseItemList.list);
            Assert.True(expController.CheckAnalyseItemFormulaIsOk(item.enExp));
            IEnumerable<string> names = FormulaParser.ParseFormula(item.enExp).Where(t => "+-*/()".IndexOf(t) < 0);
            Assert.All(names, name => Assert.Contains(expression.expressionItemList.list, i => i.expItemName == name));
        }

        // J23：文件式与查询条件式表达式的编辑器显示其条件名称（稽核查询、凭证、科目汇总、明细帐）
        [Theory]
        [InlineData("V006", "应收账款余额表（按客户）")]
        [InlineData("V003", "凭证查询条件/资金类/大额现金支出")]
        [InlineData("V007", "科目汇总查询条件/应收账款科目汇总")]
        [InlineData("V005", "明细账查询条件/银行存款明细账")]
        public void QueryExpressionShowsTheNameOfItsCondition(string verifyId, string conditionName)
        {
            RuleVerify verify = expController.GetRuleVerify(verifyId);
            Expression expression = Assert.Single(expController.GetExpressionList(verify).list);

            string name = verify.expType == RuleUtil.RULE_TYPE_QUERY
                ? expController.GetConditonName(expression.querySchemeId)
                : expController.GetQueryExpFullName(expression.queryExpId);

            Assert.Equal(conditionName, name);
        }

        // J23：检索条件（宿主页面）在已有检索条件上打开时沿用其编号和条件，新的检索条件按本单位科目给出
        [Theory]
        [InlineData("GE005", "摘要 类似于 '未达'", "GE005", "摘要 类似于 '未达'")]
        [InlineData(null, null, "", "科目 属于 (1001 库存现金,1002 银行存款,1122 应收账款)")]
        public void FilterOfAFileExpressionIsPickedOnItsGist(string gistId, string filterTxt, string pickedId, string pickedFilter)
        {
            AuditGist gist = FmisGistCaller.showFilter(new AuditGistParam
            {
                Host = SystemContextProxy.Instance.FmisSvrAddress,
                UnitCode = SystemContextProxy.Instance.UnitCode,
                UserCode = SystemContextProxy.Instance.CurrentUser.userId,
                CorpIdTop = SystemContextProxy.Instance.CompId,
                AuditGist = gistId == null ? null : new AuditGist { GistId = gistId, FilterTxt = filterTxt }
            }, gistId);

            Assert.Equal(pickedId, gist.GistId);
            Assert.Equal(pickedFilter, gist.FilterTxt);
        }

        // J25：重叠检查找出冲突的表达式：同一启用日期的特定单位有交集、同一特定范围；全部单位找启用日期不早于它的
        [Theory]
        [InlineData("company", "V001", "2024-01-01", "C003", "E002")]
        [InlineData("company", "V003", "2024-01-01", "C002,C003", "E004")]
        [InlineData("range", "V005", "2024-01-01", "AR01", "E006")]
        [InlineData("date", "V001", "2024-01-01", null, "E001")]
        [InlineData("date", "V001", "2023-06-30", null, "E001")]
        public void OverlapLookupFindsTheConflictingExpression(string kind, string verifyId, string date, string scope, string conflictId)
        {
            IBusinessDataSetObject<Expression> list = expController.GetExpressionList(expController.GetRuleVerify(verifyId));

            IBusinessDataSetObject<Expression> conflicts = Lookup(kind, list, date, scope);

            Assert.Equal(conflictId, Assert.Single(conflicts.list).expId);
        }

        // J25：没有重叠时表达式控制器的检查通过（不提示）
        [Theory]
        [InlineData("company", "V001", "2024-01-01", "C001,C002")]
        [InlineData("company", "V001", "2024-02-01", "C003")]
        [InlineData("range", "V005", "2024-01-01", "AR02")]
        [InlineData("range", "V005", "2025-01-01", "AR01")]
        [InlineData("date", "V001", "2024-01-02", null)]
        public void ScopeWithoutOverlapPassesTheControllerChecks(string kind, string verifyId, string date, string scope)
        {
            IBusinessDataSetObject<Expression> list = expController.GetExpressionList(expController.GetRuleVerify(verifyId));

            bool passed = kind == "company" ? expController.CheckExpApplyDateByCompany(list, date, Companies(scope))
                : kind == "range" ? expController.CheckExpApplyRangeByRangeId(list, date, scope)
                : expController.CheckExpApplyDateByAllCompany(list, date, null);

            Assert.True(passed);
            Assert.Empty(Lookup(kind, list, date, scope).list);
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

            Assert.Equal("甲、乙、丙", expController.GetAlertMsg(list));
        }

        // J26：复制的表达式及其项、指标取数换了编号，另存在别的方法下；原表达式的项不变
        [Fact]
        public void CopyWithNewIdsIsSavedBesideItsSource()
        {
            Expression source = expController.GetExpressionList(expController.GetRuleVerify("V002")).list.Single(e => e.expId == "E003");
            Expression copy = (Expression)source.Clone();
            copy.verifyId = "EJT-V26";
            copy.expId = "EJT-E26";
            copy.bod.state = BusinessObjectState.NEW_STATE;
            foreach (ExpressionItem item in copy.expressionItemList.list)
            {
                item.expItemId = "EJT-" + item.expItemId;
                item.expId = copy.expId;
                item.bod.state = BusinessObjectState.NEW_STATE;
                if (item.ratioFetch != null)
                {
                    item.ratioFetch.fetchId = "EJT-" + item.ratioFetch.fetchId;
                    item.fetchId = item.ratioFetch.fetchId;
                }
            }
            try
            {
                ruleService.SaveExpression(copy);

                Expression saved = Assert.Single(expController.GetExpressionList(new RuleVerify { verifyId = "EJT-V26" }).list);
                Assert.Equal(new[] { "EJT-I005", "EJT-I006", "EJT-I007" }, saved.expressionItemList.list.Select(i => i.expItemId));
                Assert.Equal("EJT-RF001", saved.expressionItemList.list[1].fetchId);
                Assert.Equal(new[] { "I005", "I006", "I007" }, ruleService.GetExpressionItemListByExpId("E003").list.Select(i => i.expItemId));
                Assert.Equal("RF001", source.expressionItemList.list[1].ratioFetch.fetchId);
            }
            finally
            {
                ruleService.DeleteExpression(copy);
            }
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
                selected.list.Add(ruleService.GetExpression(string.Empty, "EJT-E28"));
                selected.list[0].stopDate = new DateTime(2025, 3, 31);

                expController.StopExpression(selected);

                Expression stopped = ruleService.GetExpression(string.Empty, "EJT-E28");
                Assert.True(stopped.isStop);
                Assert.Equal(new DateTime(2025, 3, 31), stopped.stopDate);

                expController.StartExpression(selected.list[0]);

                Assert.False(ruleService.GetExpression(string.Empty, "EJT-E28").isStop);
                Assert.False(selected.list[0].isStop);
            }
            finally
            {
                ruleService.DeleteExpression(expression);
            }
        }

        // J29：未验证的表达式、引用了未验证参照项的表达式不可下发
        [Theory]
        [InlineData("V001", "E001", true, false)]
        [InlineData("V001", "E002", true, true)]
        [InlineData("V007", "E008", false, false)]
        public void IssueNeedsAValidatedExpressionWithValidatedReferences(string verifyId, string expId, bool isValidate, bool usesUnvalidatedReference)
        {
            Expression expression = expController.GetExpressionList(expController.GetRuleVerify(verifyId)).list.Single(e => e.expId == expId);

            Assert.Equal(isValidate, expression.IsValidate);
            Assert.Equal(usesUnvalidatedReference, expController.CheckReferenceOfExpItem(expression));
        }

        [Fact]
        public void IssuedExpressionIsMarkedForIssue()
        {
            Expression expression = NewExpression(new RuleVerify { verifyId = "EJT-V29", xtdwId = "MAIN" }, "EJT-E29");
            try
            {
                ruleService.SaveExpression(expression);
                BusinessDataSetObject<Expression> selected = new BusinessDataSetObject<Expression>();
                selected.listItemClass = "prilevex.ba.am.bo.rule.Expression";
                selected.list.Add(ruleService.GetExpression(string.Empty, "EJT-E29"));

                expController.DownExpList(selected);

                Assert.True(ruleService.GetExpression(string.Empty, "EJT-E29").isNeedDown);
            }
            finally
            {
                ruleService.DeleteExpression(expression);
            }
        }

        // J30：规则编辑器的“参照”列出取数方式为参照的项，其参照带名称，参照值按参照取出
        [Fact]
        public void ReferenceItemOfAnExpressionOpensWithItsValues()
        {
            Expression expression = expController.GetExpressionList(expController.GetRuleVerify("V001")).list.Single(e => e.expId == "E001");

            ExpressionItem item = Assert.Single(expression.expressionItemList.list, i => i.fetchType == 3);
            Assert.Equal("库存现金限额", item.reference.referenceName);
            IBusinessDataSetObject<ReferenceValue> values = new RuleController().GetReferenceValueList(item.reference);
            Assert.Equal(2, values.list.Count);
        }

        private IBusinessDataSetObject<Expression> Lookup(string kind, IBusinessDataSetObject<Expression> list, string date, string scope)
        {
            switch (kind)
            {
                case "company":
                    return ruleService.GetExpByApplyCompanyList(list, date, Companies(scope));
                case "range":
                    return ruleService.GetExpByApplyRange(list, date, scope);
                default:
                    return ruleService.GetExpByApplyDate(list, date);
            }
        }

        private static IBusinessDataSetObject<Company> Companies(string ids)
        {
            BusinessDataSetObject<Company> list = new BusinessDataSetObject<Company>();
            foreach (string id in ids.Split(','))
            {
                list.list.Add(new Company { companyId = id });
            }
            return list;
        }

        // 如 ExpController.AddExpression 所建：新增状态，今天启用，适用全部单位，单位取自方法；项为取数和常数
        private static Expression NewExpression(RuleVerify verify, string expId)
        {
            Expression expression = Expression.GetNewInstance();
            expression.verifyId = verify.verifyId;
            expression.verifyName = verify.verifyName;
            expression.expId = expId;
            expression.applyBeginDate = DateTime.Today;
            expression.isApplyAllComp = true;
            expression.xtdwId = verify.xtdwId;
            expression.compId = "DC01";
            expression.dataCenter = "DC01";
            expression.bod.state = BusinessObjectState.NEW_STATE;
            expression.formula = "A > B";
            expression.expContent = "MAIN 库存现金 期末余额 > 50000";
            expression.expressionItemList.list.Add(new ExpressionItem
            {
                expItemId = expId + "-A", expId = expId, expItemNo = 1, expItemName = "A", fetchType = 1,
                formula = new FmisFormula { formulaId = "FMIS-MAIN-1001", bdszw = "MAIN 库存现金 期末余额" }, formulaId = "FMIS-MAIN-1001"
            });
            expression.expressionItemList.list.Add(new ExpressionItem
            {
                expItemId = expId + "-B", expId = expId, expItemNo = 2, expItemName = "B", fetchType = 4, constantValue = 50000
            });
            foreach (ExpressionItem item in expression.expressionItemList.list)
            {
                item.expItemShowName = item.formulaComment;
                item.bod.state = BusinessObjectState.NEW_STATE;
            }
            return expression;
        }
    }
}
