/*
 * Drives RuleController and RuleService against the shared store for the rule jobs named in the
 * comments. Each writing test builds records with NewRule and NewVerify in the New state and saves
 * them through the service. It then applies one controller action to a copy read back with GetRule
 * and checks both that copy and a fresh read. The finally blocks delete what the test added even
 * when an assertion fails. The read-only tests rely on seed records such as R001, V009 and D2R001.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.ServiceProxy;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;
using Xunit;

// 各测试类共用应用服务替身的内存库，写库的测试不能与读库的测试同时运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrileVex.AM.Rule.Tests
{
    /// <summary>
    /// 稽核规则的作业（J3-J9、J32）中不经界面的部分：RuleController 与应用服务的替身。
    /// 写库的测试用自己的规则编号（RJT-*，放在不存在的分类下，不进规则树），结束时删除。
    /// </summary>
    public class RuleJobTests
    {
        /// <summary>
        /// GetRuleDetail takes this address to read from the second data center's store rather than
        /// the local one.
        /// </summary>
        private const string SecondDataCenter = "http://localhost/am-dc2";

        private readonly RuleService ruleService = new RuleService();
        private readonly RuleController ruleController = new RuleController();

        // J3：新增时编号和名称都与已有规则重复答 3；修改时规则自己不算，答 0
        [Theory]
        [InlineData("RJT-NEW", BOState.New, "1", "库存现金限额稽核", 3)]
        [InlineData("R001", BOState.Update, "1", "库存现金限额稽核", 0)]
        public void DuplicateNumberAndNameAreAnsweredByCode(string ruleId, int state, string ruleNo, string ruleName, int code)
        {
            Models.Rule.Rule rule = new Models.Rule.Rule { ruleId = ruleId, ruleNo = ruleNo, ruleName = ruleName };
            rule.bod.state = state;

            Assert.Equal(code, ruleController.ValidateRuleNOAndName(rule));
        }

        // J6/J15/J27：方法被项目引用时不能删除，其表达式也不能删除（删除按钮和删除前检查都靠它）
        [Fact]
        public void MethodReferencedByAProjectCannotBeDeleted()
        {
            // This holds only while V009 stays referenced by a project in the seed data.
            Assert.False(ruleController.CanDeleteRuleVerify("V009"));
        }

        // J7：停用日期写到规则和它未停用的方法上，已停用的方法保留原停用日期
        [Fact]
        public void StopDateReachesTheRuleAndItsRunningMethods()
        {
            Models.Rule.Rule rule = NewRule("RJT-R07", "RJT-07", "RJT停用");
            // V071 is running and V072 is already stopped with its own date, so the asserts can
            // tell a method that takes the rule's stop date from one that keeps its earlier date.
            rule.ruleVerifyList.list.Add(NewVerify("RJT-V071", rule.ruleId));
            RuleVerify stopped = NewVerify("RJT-V072", rule.ruleId);
            stopped.isStop = true;
            stopped.stopDate = new DateTime(2024, 1, 31);
            rule.ruleVerifyList.list.Add(stopped);
            try
            {
                ruleService.SaveRule(rule);

                Models.Rule.Rule shown = ruleService.GetRule("RJT-R07");
                // The new stop date is set on the copy read back from the store, and DisableRule
                // works from that copy.
                shown.stopDate = new DateTime(2025, 3, 1);
                ruleController.DisableRule(shown);

                // Every method in the passed copy ends up stopped, including the one that was
                // stopped before.
                Assert.All(shown.ruleVerifyList.list, v => Assert.True(v.isStop));
                Models.Rule.Rule saved = ruleService.GetRule("RJT-R07");
                Assert.True(saved.isStop);
                Assert.Equal(new DateTime(2025, 3, 1), saved.stopDate);
                Assert.Equal(new DateTime(2025, 3, 1), saved.ruleVerifyList.list.Single(v => v.verifyId == "RJT-V071").stopDate);
                // The method stopped earlier keeps its original date rather than the rule's new
                // one.
                Assert.Equal(new DateTime(2024, 1, 31), saved.ruleVerifyList.list.Single(v => v.verifyId == "RJT-V072").stopDate);
            }
            finally
            {
                Remove("RJT-R07");
            }
        }

        // J8：启用停用的规则
        [Fact]
        public void StoppedRuleIsStartedAgain()
        {
            Models.Rule.Rule rule = NewRule("RJT-R08", "RJT-08", "RJT启用");
            // The rule is saved already stopped, so StartRule has a stopped state to clear.
            rule.isStop = true;
            rule.stopDate = new DateTime(2024, 6, 30);
            try
            {
                ruleService.SaveRule(rule);

                Models.Rule.Rule shown = ruleService.GetRule("RJT-R08");
                // The asserts require StartRule both to clear the flag on its argument and to
                // write that to the store.
                ruleController.StartRule(shown);

                Assert.False(shown.isStop);
                Assert.False(ruleService.GetRule("RJT-R08").isStop);
            }
            finally
            {
                Remove("RJT-R08");
            }
        }

        // J9：下发后规则和它的方法待下发
        [Fact]
        public void IssuedRuleAndItsMethodsArePendingIssue()
        {
            Models.Rule.Rule rule = NewRule("RJT-R09", "RJT-09", "RJT下发");
            rule.ruleVerifyList.list.Add(NewVerify("RJT-V09", rule.ruleId));
            try
            {
                ruleService.SaveRule(rule);

                Models.Rule.Rule shown = ruleService.GetRule("RJT-R09");
                ruleController.DownRule(shown);

                Assert.True(shown.isNeedDown);
                Models.Rule.Rule saved = ruleService.GetRule("RJT-R09");
                Assert.True(saved.isNeedDown);
                // Assert.Single also fails if saving added or lost a method, and returns the only
                // one so its flag can be checked.
                Assert.True(Assert.Single(saved.ruleVerifyList.list).isNeedDown);
            }
            finally
            {
                Remove("RJT-R09");
            }
        }

        // J32：查看二级数据中心的规则时按其应用服务地址取详情，带方法和稽核依据
        [Fact]
        public void RuleOfTheSecondDataCenterIsReadFromItsStore()
        {
            // Only ruleId is filled in; the returned detail must bring the name, the methods and
            // the audit gist.
            Models.Rule.Rule detail = ruleController.GetRuleDetail(SecondDataCenter, new Models.Rule.Rule { ruleId = "D2R001" });

            Assert.Equal("大额付款审批稽核", detail.ruleName);
            // D2V005 comes before D2V002, so the expected order is the store's order, not a sorted
            // one.
            Assert.Equal(new[] { "D2V001", "D2V005", "D2V002" }, detail.ruleVerifyList.list.Select(v => v.verifyId));
            Assert.StartsWith("《资金支付管理办法》", detail.auditGistInfo.auditGist);
            // A null from the local GetRule shows that reading the detail did not copy the rule
            // into the local store.
            Assert.Null(ruleService.GetRule("D2R001"));
        }

        // J32：引用来的适用公司中本地没有的去掉
        [Fact]
        public void ReferredCompaniesMissingLocallyAreDropped()
        {
            // C101 is missing locally, so RefApplyCompany must remove it from the passed list in
            // place and keep the others in their order.
            BusinessDataSetObject<Company> companies = new BusinessDataSetObject<Company>();
            foreach (string companyId in new[] { "C001", "C101", "C003" })
            {
                companies.list.Add(new Company { companyId = companyId });
            }

            ruleController.RefApplyCompany(companies);

            Assert.Equal(new[] { "C001", "C003" }, companies.list.Select(c => c.companyId));
        }

        // J32：引用来的适用范围本地没有的改名"(引用n)"后新增（重复的只加一次），本地已有的不动
        [Fact]
        public void ReferredApplyRangeMissingLocallyIsAddedOnceUnderANewName()
        {
            // AR01 already exists locally and must keep its description; RJT-AR is given twice to
            // check that it is added only once.
            BusinessDataSetObject<ApplyRange> ranges = new BusinessDataSetObject<ApplyRange>();
            ranges.list.Add(new ApplyRange { rangeId = "AR01", rangeDes = "华东区域" });
            ranges.list.Add(new ApplyRange { rangeId = "RJT-AR", rangeDes = "RJT区域" });
            ranges.list.Add(new ApplyRange { rangeId = "RJT-AR", rangeDes = "RJT区域" });
            try
            {
                ruleController.SaveRefApplyRange(ranges);

                List<ApplyRange> stored = ruleService.GetApplyRangeList().list.ToList();
                Assert.Equal("华东区域", stored.Single(r => r.rangeId == "AR01").rangeDes);
                // The pattern fixes the suffix but not the number n; Single also fails if RJT-AR
                // was stored twice.
                Assert.Matches(@"^RJT区域\(引用\d+\)$", stored.Single(r => r.rangeId == "RJT-AR").rangeDes);
            }
            finally
            {
                // Cleanup deletes the added range by id alone through a Delete-state object,
                // leaving AR01 alone.
                ApplyRange gone = new ApplyRange { rangeId = "RJT-AR" };
                gone.bod.state = BOState.Delete;
                ruleService.SaveApplyRange(gone);
            }
        }

        /// <summary>
        /// Every test rule shares the audit aim, catalog and xtdwId, and differs only in id, number
        /// and name.
        /// </summary>
        private static Models.Rule.Rule NewRule(string ruleId, string ruleNo, string ruleName)
        {
            Models.Rule.Rule rule = new Models.Rule.Rule
            {
                ruleId = ruleId,
                ruleNo = ruleNo,
                ruleName = ruleName,
                auditAim = "测试",
                ruleCatalogId = "RJT-C",
                xtdwId = "MAIN",
            };
            rule.bod.state = BOState.New;
            return rule;
        }

        /// <summary>
        /// A method in the New state whose name is its id, linked to its rule only through ruleId.
        /// </summary>
        private static RuleVerify NewVerify(string verifyId, string ruleId)
        {
            RuleVerify verify = new RuleVerify { verifyId = verifyId, ruleId = ruleId, verifyName = verifyId };
            verify.bod.state = BOState.New;
            return verify;
        }

        /// <summary>
        /// Deletes by id alone: only ruleId and the Delete state are set on the object passed to
        /// SaveRule.
        /// </summary>
        private void Remove(string ruleId)
        {
            Models.Rule.Rule gone = new Models.Rule.Rule { ruleId = ruleId };
            gone.bod.state = BOState.Delete;
            ruleService.SaveRule(gone);
        }
    }
}
