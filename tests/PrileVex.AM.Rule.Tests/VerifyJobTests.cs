/*
 * Saves one method through RuleService, then stops it twice with different dates through
 * VerifyController and checks the stored date. It then starts the method and checks both the
 * object and the store. The method is deleted in finally, so the shared store loses it even when
 * an assertion fails.
 */
using System;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.ServiceProxy;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    /// <summary>
    /// 稽核方法的作业（J10-J17）中不经界面的部分：VerifyController 与应用服务的替身。
    /// 测试用自己的规则和方法编号，结束时删除，不影响种子数据。
    /// </summary>
    public class VerifyJobTests
    {
        private readonly RuleService ruleService = new RuleService();
        private readonly VerifyController verifyController = new VerifyController();

        // J16：停用记下所选日期，已停用的不再改日期；启用后方法恢复
        [Fact]
        public void StopKeepsTheChosenDateAndStartEnablesTheMethod()
        {
            RuleVerify verify = RuleVerify.GetNewInstance();
            verify.verifyId = "VJT-V16";
            verify.ruleId = "VJT-R16";
            verify.verifyName = "停用方法";
            verify.expType = 1;
            verify.xtdwId = "MAIN";
            verify.bod.state = BOState.New;
            try
            {
                ruleService.SaveRuleVerify(verify);
                BusinessDataSetObject<RuleVerify> list = new BusinessDataSetObject<RuleVerify>();
                // The stop call takes a list, so the single method is wrapped; the same object
                // goes in both times, with its stopDate changed between the calls.
                list.list.Add(verify);

                verify.stopDate = new DateTime(2024, 3, 31);
                verifyController.StopRuleVerify(list);
                // The second stop uses a later date, and the assert below requires the first date
                // to remain because the method is already stopped.
                verify.stopDate = new DateTime(2024, 4, 30);
                verifyController.StopRuleVerify(list);

                RuleVerify stopped = ruleService.GetRuleVerify("VJT-V16");
                Assert.True(stopped.isStop);
                Assert.Equal(new DateTime(2024, 3, 31), stopped.stopDate);

                // StartRuleVerify takes the method itself rather than a list, and must clear the
                // flag both on it and in the store.
                verifyController.StartRuleVerify(verify);

                Assert.False(verify.isStop);
                Assert.False(ruleService.GetRuleVerify("VJT-V16").isStop);
            }
            finally
            {
                ruleService.DeleteRuleVerify(verify);
            }
        }
    }
}
