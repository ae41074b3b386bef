using System;
using System.Linq;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.Helper;
using PrileVex.AM.ServiceProxy;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    /// <summary>
    /// 稽核方法的作业（J10-J17）中不经界面的部分：控制器、状态与应用服务的替身。
    /// 每个测试用自己的规则和方法编号，结束时删除，不影响种子数据。
    /// </summary>
    public class VerifyJobTests
    {
        private readonly RuleService ruleService = new RuleService();
        private readonly VerifyController verifyController = new VerifyController();

        // J10：新增的方法以 New 状态保存后出现在规则的方法列表中
        [Fact]
        public void AddedMethodIsListedUnderItsRule()
        {
            RuleVerify verify = NewVerify("VJT-R10", "VJT-V10", "新增方法");
            try
            {
                ruleService.SaveRuleVerify(verify);

                Models.Rule.Rule rule = new Models.Rule.Rule { ruleId = "VJT-R10" };
                RuleVerify saved = Assert.Single(verifyController.GetRuleVerifyList(rule).list);
                Assert.Equal("新增方法", saved.verifyName);
                Assert.Equal("现金日记账", Assert.Single(saved.AskDataList.list).dataName);
            }
            finally
            {
                ruleService.DeleteRuleVerify(verify);
            }
        }

        // J12：按分段次序保存的区间读回后按 sequenceIndex 排列，左端点与"大于/大于等于"可复原
        [Fact]
        public void SavedBandsComeBackInRowOrderWithTheirLeftBounds()
        {
            RuleVerify verify = NewVerify("VJT-R12", "VJT-V12", "分段方法");
            Partition row1 = new Partition { IsLeftOpen = false, LeftValue = 80, IsRightInfinite = true, IsRightOpen = true };
            Partition row2 = new Partition { IsLeftOpen = true, LeftValue = 60, IsRightOpen = false, RightValue = 80 };
            Partition row3 = new Partition { IsLeftInfinite = true, IsLeftOpen = true, IsRightOpen = true, RightValue = 60 };
            verify.verifyValueSignList = VerifyValueSign.GetNewList();
            // 故意倒序放入，读回时应按行号排列
            verify.verifyValueSignList.list.Add(Sign(verify, 3, row3));
            verify.verifyValueSignList.list.Add(Sign(verify, 1, row1));
            verify.verifyValueSignList.list.Add(Sign(verify, 2, row2));
            try
            {
                ruleService.SaveRuleVerify(verify);

                BusinessDataSetObject<VerifyValueSign> signs = verifyController.GetVerifyValueSignList(verify);

                Assert.Equal(new[] { "[80, +∞)", "(60, 80]", "(-∞, 60)" }, signs.list.Select(s => s.valueRange));
                Partition[] parsed = signs.list.Select(s => Partition.Parse(s.valueRange)).ToArray();
                Assert.Equal(new[] { false, true, true }, parsed.Select(p => p.IsLeftOpen));
                Assert.Equal(new[] { 80m, 60m }, parsed.Take(2).Select(p => p.LeftValue));
                Assert.True(parsed[2].IsLeftInfinite);
            }
            finally
            {
                ruleService.DeleteRuleVerify(verify);
            }
        }

        // J14：复制品换了方法、询证资料和分段的编号后以 New 保存，源方法的行不动
        [Fact]
        public void CopyWithFreshIdsLeavesTheSourceRows()
        {
            RuleVerify source = NewVerify("VJT-R14", "VJT-V14", "源方法");
            source.verifyValueSignList.list.Add(Sign(source, 1, Partition.Parse("[0, +∞)")));
            RuleVerify copy = null;
            try
            {
                ruleService.SaveRuleVerify(source);

                copy = (RuleVerify)ruleService.GetRuleVerify("VJT-V14").Clone();
                copy.verifyId = "VJT-V14-COPY";
                copy.verifyName = "源方法（复制）";
                foreach (AskData askData in copy.AskDataList.list)
                {
                    askData.askDataId = "VJT-A14-COPY";
                    askData.verifyId = copy.verifyId;
                    askData.bod.state = BOState.New;
                }
                foreach (VerifyValueSign sign in copy.verifyValueSignList.list)
                {
                    sign.verifyValueId = "VJT-S14-COPY";
                    sign.verifyId = copy.verifyId;
                    sign.bod.state = BOState.New;
                }
                copy.bod.state = BOState.New;
                ruleService.SaveRuleVerify(copy);

                Models.Rule.Rule rule = new Models.Rule.Rule { ruleId = "VJT-R14" };
                Assert.Equal(new[] { "源方法", "源方法（复制）" }, verifyController.GetRuleVerifyList(rule).list.Select(v => v.verifyName).OrderBy(n => n.Length));
                Assert.Equal("VJT-V14-A", Assert.Single(ruleService.GetAskDataListByVerifyID("VJT-V14").list).askDataId);
                Assert.Equal("VJT-A14-COPY", Assert.Single(ruleService.GetAskDataListByVerifyID("VJT-V14-COPY").list).askDataId);
                Assert.Single(verifyController.GetVerifyValueSignList(source).list);
                Assert.Single(verifyController.GetVerifyValueSignList(copy).list);
            }
            finally
            {
                ruleService.DeleteRuleVerify(source);
                if (copy != null)
                {
                    ruleService.DeleteRuleVerify(copy);
                }
            }
        }

        // J16：停用记下所选日期，已停用的不再改日期；启用后方法恢复
        [Fact]
        public void StopKeepsTheChosenDateAndStartEnablesTheMethod()
        {
            RuleVerify verify = NewVerify("VJT-R16", "VJT-V16", "停用方法");
            try
            {
                ruleService.SaveRuleVerify(verify);
                BusinessDataSetObject<RuleVerify> list = new BusinessDataSetObject<RuleVerify>();
                list.list.Add(verify);

                verify.stopDate = new DateTime(2024, 3, 31);
                verifyController.StopRuleVerify(list);
                verify.stopDate = new DateTime(2024, 4, 30);
                verifyController.StopRuleVerify(list);

                RuleVerify stopped = ruleService.GetRuleVerify("VJT-V16");
                Assert.True(stopped.isStop);
                Assert.Equal(new DateTime(2024, 3, 31), stopped.stopDate);

                verifyController.StartRuleVerify(verify);

                Assert.False(verify.isStop);
                Assert.False(ruleService.GetRuleVerify("VJT-V16").isStop);
            }
            finally
            {
                ruleService.DeleteRuleVerify(verify);
            }
        }

        // J17：下发把方法和其中已验证的表达式标为待下发，未验证的不下发
        [Fact]
        public void IssueMarksTheMethodAndItsValidatedExpressions()
        {
            RuleVerify verify = NewVerify("VJT-R17", "VJT-V17", "下发方法");
            verify.expressionList.list.Add(new Expression { expId = "VJT-E17A", verifyId = "VJT-V17", formula = "A > B", IsValidate = true });
            verify.expressionList.list.Add(new Expression { expId = "VJT-E17B", verifyId = "VJT-V17", formula = "A < B", IsValidate = false });
            try
            {
                ruleService.SaveRuleVerify(verify);
                BusinessDataSetObject<RuleVerify> list = new BusinessDataSetObject<RuleVerify>();
                list.list.Add(verify);

                verifyController.DownVerifyList(list);

                RuleVerify issued = ruleService.GetRuleVerify("VJT-V17");
                Assert.True(issued.isNeedDown);
                Assert.Equal(new[] { true, false }, issued.expressionList.list.OrderBy(e => e.expId).Select(e => e.isNeedDown));
            }
            finally
            {
                ruleService.DeleteRuleVerify(verify);
            }
        }

        /// <summary>
        /// 与 VerifyController.AddRuleVerify 和 AddAskData 建的一样：一条必需的询证资料，状态 New
        /// </summary>
        private static RuleVerify NewVerify(string ruleId, string verifyId, string name)
        {
            RuleVerify verify = RuleVerify.GetNewInstance();
            verify.verifyId = verifyId;
            verify.ruleId = ruleId;
            verify.verifyName = name;
            verify.verifyContent = name + "的内容";
            verify.expType = 1;
            verify.autoSign = true;
            verify.compId = "DC01";
            verify.dataCenter = "DC01";
            verify.xtdwId = "MAIN";
            verify.AskDataList.list.Add(Ask(verify, verifyId + "-A", "现金日记账", true));
            verify.bod.state = BOState.New;
            return verify;
        }

        private static AskData Ask(RuleVerify verify, string id, string name, bool isNeed)
        {
            AskData askData = new AskData();
            askData.askDataId = id;
            askData.verifyId = verify.verifyId;
            askData.dataName = name;
            askData.isNeed = isNeed;
            return askData;
        }

        private static VerifyValueSign Sign(RuleVerify verify, int row, Partition partition)
        {
            VerifyValueSign sign = new VerifyValueSign();
            sign.verifyValueId = verify.verifyId + "-S" + row;
            sign.verifyId = verify.verifyId;
            sign.sequenceIndex = row;
            sign.valueRange = partition.ToString();
            sign.valueColor = "#FFFF0000";
            return sign;
        }
    }
}
