using System;
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.View;
using PrileVex.AM.ServiceProxy;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    /// <summary>
    /// 批量下发、共享和凭证查询条件的作业（J33-J35）中不经界面的部分：控制器、树的勾选规则与应用服务的替身。
    /// 勾选只改读回的树；真正下发、共享或保存的测试用自己的分类、规则、参照和查询条件，结束时删除。
    /// </summary>
    public class BatchShareQueryJobTests
    {
        /// <summary>
        /// CreateBranch and DeleteBranch share this field; xUnit builds a new instance of the class
        /// for each test, so each test gets its own RuleService.
        /// </summary>
        private readonly RuleService ruleService = new RuleService();

        #region J33 批量下发

        // 读回时：已下发（待下发）的不可选，未验证的表达式、参照及引用未验证参照的表达式为未知，其余未选
        [Theory]
        [InlineData("R004", SelectStateType.disable)]
        [InlineData("E008", SelectStateType.unKnown)]
        [InlineData("REF002", SelectStateType.unKnown)]
        [InlineData("E002", SelectStateType.unKnown)]
        [InlineData("E001", SelectStateType.nonSelected)]
        [InlineData("RC01", SelectStateType.nonSelected)]
        public void BatchDownTreeStartsWithIssuedDisabledAndInvalidUnknown(string id, SelectStateType state)
        {
            // A fresh controller is loaded for each case with no clicks applied, so the state
            // comes only from the stored data.
            Assert.Equal(state, Node(LoadBatchDownTree(new BatchDownController()), id).SelectState);
        }

        // 勾选向下带上可选的下级，向上带上非表达式的上级；取消时表达式上级随即取消，其他上级在没有勾选的下级时取消
        [Theory]
        [InlineData("+V001", "V001:s E001:s REF001:s E002:u REF002:u R001:s RC011:s RC01:s V002:n")]
        [InlineData("+REF001", "REF001:s E001:n V001:n R001:n")]
        [InlineData("+V001 -REF001", "REF001:n E001:n V001:n R001:n RC011:n RC01:n")]
        [InlineData("+R001 -V002", "V002:n E003:n V001:s V003:s R001:s RC011:s")]
        [InlineData("+R003 -R003", "R003:n RC012:n RC01:n R004:d")]
        public void TickingSpreadsDownToSelectableNodesAndUpToNonExpressionParents(string clicks, string states)
        {
            BatchDownController controller = new BatchDownController();
            // The nodes handed to SetNodeState are taken from the tree this same controller
            // loaded.
            IBusinessDataSetObject<TreeNodeInfo> tree = LoadBatchDownTree(controller);

            // Clicks apply in order: "+V001 -REF001" ticks V001 and then unticks REF001, and the
            // expected string gives the states after both.
            Click(tree, clicks, controller.SetNodeState);

            // Only the ids named in the expected string are compared, in its order; for "+REF001"
            // that is REF001, E001, V001 and R001, and the test checks no other node.
            Assert.Equal(states, States(tree, states));
        }

        [Fact]
        public void BatchDownWithNothingTickedIsRefused()
        {
            BatchDownController controller = new BatchDownController();
            LoadBatchDownTree(controller);

            // The tree is loaded but nothing is ticked, so BatchDown gets an empty selection and
            // must return false.
            Assert.False(controller.BatchDown());
        }

        // 只勾方法甲：规则（上级）、方法甲、其表达式和参照下发，方法乙不下发；重新读回时它们不可选
        [Fact]
        public void BatchDownIssuesExactlyTheTickedRuleMethodExpressionAndReference()
        {
            // The first 8 hex digits of a new Guid make the ids unique per run; "BSQ33-1a2b3c4d"
            // gives the rule "BSQ33-1a2b3c4dR" and the methods "…VA" and "…VB".
            string p = "BSQ33-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The branch is created before the try block, so finally only runs once CreateBranch
            // has returned the rule that DeleteBranch needs.
            Models.Rule.Rule rule = CreateBranch(p);
            try
            {
                BatchDownController controller = new BatchDownController();
                // Only method VA is ticked, and the expected states say that its rule, expression
                // and reference go with it while its sibling VB does not.
                controller.SetNodeState(Node(LoadBatchDownTree(controller), p + "VA"), SelectStateType.selected);

                Assert.True(controller.BatchDown());

                // A new controller reloads from the store, so the states show what BatchDown saved
                // and not the ticks still held in memory.
                IBusinessDataSetObject<TreeNodeInfo> reloaded = LoadBatchDownTree(new BatchDownController());
                // Here d marks nodes that were already issued, and VB:n shows that the unticked
                // sibling was left out.
                string states = p + "R:d " + p + "VA:d " + p + "EA:d " + p + "REF:d " + p + "VB:n";
                Assert.Equal(states, States(reloaded, states));
            }
            finally
            {
                // The branch is deleted even when an assertion above fails.
                DeleteBranch(p, rule);
            }
        }

        #endregion

        #region J34 共享

        // 共享不看验证：已共享的不可选，其余未选；勾选与取消同批量下发，但表达式上级也随下级勾选
        [Theory]
        [InlineData("", "R004:d V008:d E009:d E008:n R003:n RC012:n")]
        [InlineData("+R003", "R003:s V006:s E007:s V007:s E008:s RC012:s RC01:s R004:d")]
        [InlineData("+R003 -V006", "V006:n E007:n V007:s R003:s RC012:s")]
        [InlineData("+R003 -R003", "R003:n RC012:n RC01:n R004:d")]
        [InlineData("+E001", "E001:s V001:s R001:s RC011:s RC01:s E002:n")]
        public void ShareTreeDisablesSharedNodesAndTicksLikeBatchDown(string clicks, string states)
        {
            // The view model is set before LoadBusinessObject(null), and the tree is then read
            // back from that view model.
            ShareController controller = new ShareController { ViewModel = new ShareViewModel() };
            controller.LoadBusinessObject(null);
            IBusinessDataSetObject<TreeNodeInfo> tree = controller.ViewModel.TreeNodeInfoList;

            // For the "" case, Click splits out no entries, so the states are the loaded ones;
            // this is the only case that checks the initial share tree.
            Click(tree, clicks, controller.SetNodeState);

            Assert.Equal(states, States(tree, states));
        }

        [Fact]
        public void ShareWithNothingTickedIsRefused()
        {
            ShareController controller = new ShareController { ViewModel = new ShareViewModel() };
            controller.LoadBusinessObject(null);

            // Nothing is ticked, so ShareSelection gets an empty selection and must return false.
            Assert.False(controller.ShareSelection());
        }

        // 只勾方法甲：规则、方法甲和其表达式共享，方法乙不共享；新建的分类本已共享，不可选
        [Fact]
        public void ShareSharesExactlyTheTickedRuleMethodAndExpression()
        {
            string p = "BSQ34-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Models.Rule.Rule rule = CreateBranch(p);
            try
            {
                ShareController controller = new ShareController { ViewModel = new ShareViewModel() };
                controller.LoadBusinessObject(null);
                // As in the J33 test, only VA is ticked; the expected states add the new catalog
                // pC as d, which the batch-down check does not include.
                controller.SetNodeState(Node(controller.ViewModel.TreeNodeInfoList, p + "VA"), SelectStateType.selected);

                Assert.True(controller.ShareSelection());

                ShareController reloaded = new ShareController { ViewModel = new ShareViewModel() };
                reloaded.LoadBusinessObject(null);
                // VB:n shows the untouched method was not shared, and the other nodes are d
                // because they are now shared.
                string states = p + "C:d " + p + "R:d " + p + "VA:d " + p + "EA:d " + p + "VB:n";
                Assert.Equal(states, States(reloaded.ViewModel.TreeNodeInfoList, states));
            }
            finally
            {
                DeleteBranch(p, rule);
            }
        }

        #endregion

        #region J35 凭证查询条件

        // 新增的得到新编号、以新增状态保存；修改的保留编号、以修改状态保存，都替换或加入分类下的条件
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SavedConditionIsStoredUnderItsCatalog(bool isNew)
        {
            // The service is used directly, to store the condition first in the update case and to
            // read the catalog's list back afterwards.
            QueryExpService service = new QueryExpService();
            string name = "BSQ35-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            QueryExpController controller = new QueryExpController();
            QueryExp queryExp = new QueryExp { catalogId = "AC03", queryExpName = name, xtdwId = "MAIN", queryExp = "<isAuditConfirm>1</isAuditConfirm><queryCons></queryCons>" };
            // For an update, the condition is first stored under the fixed id name + "-ID" and
            // then renamed, so the save under test must replace that row rather than add another.
            if (!isNew)
            {
                queryExp.queryExpId = name + "-ID";
                service.SaveQueryExp(queryExp);
                queryExp.queryExpName = name + "（改）";
            }
            // CurrentOperator selects the path, and the assertions expect New to give a fresh id
            // and Update to keep the given one.
            controller.ViewModel.CurrentOperator = isNew ? OperatorType.New : OperatorType.Update;
            controller.ViewModel.CurQueryExp = queryExp;
            try
            {
                // The save works on the same queryExp object, so its bod.state and queryExpId are
                // read from it afterwards.
                controller.SaveBusinessObject();

                Assert.Equal(isNew ? BOState.New : BOState.Update, queryExp.bod.state);
                if (isNew)
                {
                    Assert.False(string.IsNullOrEmpty(queryExp.queryExpId));
                }
                else
                {
                    Assert.Equal(name + "-ID", queryExp.queryExpId);
                }
                // Assert.Single with a predicate requires exactly one condition in catalog AC03
                // with this id, so an update that stored a second copy fails here.
                QueryExp stored = Assert.Single(service.GetQueryExpListByCatalogId("AC03").list, q => q.queryExpId == queryExp.queryExpId);
                Assert.Equal(queryExp.queryExpName, stored.queryExpName);
            }
            finally
            {
                // Deleting is asserted inside finally, so a failed cleanup also fails the test.
                Assert.True(controller.DeleteQueryExp());
            }
        }

        // 编辑对话框读入的条件：日期，以及逐项的类型（0 条件，1 运算符）和显示文字
        [Fact]
        public void OpenedConditionIsSplitIntoTypedItemsWithDisplayNames()
        {
            QueryExpController controller = new QueryExpController();
            controller.ViewModel.CurQueryExp = new QueryExpService().GetQueryExpById("QE001");

            // SetQueryExpList takes CurQueryExp apart into the date range and the item list
            // checked below.
            controller.SetQueryExpList();

            Assert.Equal(new DateTime(2024, 1, 1), controller.ViewModel.BeginTime);
            Assert.Equal(new DateTime(2024, 12, 31), controller.ViewModel.EndTime);
            // Three items, a condition, an operator and a condition, so each type follows the "0
            // condition, 1 operator" code.
            Assert.Equal(new[] { "0", "1", "0" }, controller.ViewModel.CurQueryExpItemList.list.Select(i => i.type));
            Assert.Equal(new[] { "贷 科目 包括 库存现金 金额 > 50000", "而且", "摘要 不类似于 工资" },
                controller.ViewModel.CurQueryExpItemList.list.Select(i => i.queryExpDispName));
        }

        #endregion

        #region 辅助

        private static IBusinessDataSetObject<TreeNodeInfo> LoadBatchDownTree(BatchDownController controller)
        {
            // A new view model is assigned on every call, so even a reused controller starts from
            // a freshly loaded tree.
            controller.ViewModel = new BatchDownViewModel();
            controller.LoadBusinessObject(null);
            return controller.ViewModel.TreeNodeInfoList;
        }

        private static IEnumerable<TreeNodeInfo> All(IEnumerable<TreeNodeInfo> nodes)
        {
            // Flattens the tree pre-order, each node before its descendants: R001 with child V001
            // with child E001 gives R001, V001, E001.
            return nodes.SelectMany(n => new[] { n }.Concat(All(n.childNodeList.list)));
        }

        private static TreeNodeInfo Node(IBusinessDataSetObject<TreeNodeInfo> tree, string id)
        {
            // Single throws when the id is missing or appears twice, so a wrong id in the test
            // data fails the test.
            return All(tree.list).Single(n => n.id == id);
        }

        // "+V001 -REF001"：依次勾选 V001、取消 REF001，如界面的图标点击
        private static void Click(IBusinessDataSetObject<TreeNodeInfo> tree, string clicks, Action<TreeNodeInfo, SelectStateType> setNodeState)
        {
            // RemoveEmptyEntries lets "" mean no clicks; the first character gives the sign and
            // the rest is the node id.
            foreach (string click in clicks.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // Any leading character other than '+' counts as an untick.
                setNodeState(Node(tree, click.Substring(1)), click[0] == '+' ? SelectStateType.selected : SelectStateType.nonSelected);
            }
        }

        // 按 expected 中的节点顺序写出其状态：s 选中，n 未选，d 不可选，u 未知
        private static string States(IBusinessDataSetObject<TreeNodeInfo> tree, string expected)
        {
            // A state outside these four would throw KeyNotFoundException when it is looked up.
            Dictionary<SelectStateType, string> codes = new Dictionary<SelectStateType, string>
            {
                { SelectStateType.selected, "s" },
                { SelectStateType.nonSelected, "n" },
                { SelectStateType.disable, "d" },
                { SelectStateType.unKnown, "u" }
            };
            // Only the id before ':' in each expected entry is used, so the result has the same
            // shape and order as expected: "R003:s V006:n" comes back as "R003:s V006:s" when both
            // are selected.
            return string.Join(" ", expected.Split(' ').Select(e => e.Split(':')[0]).Select(id => id + ":" + codes[Node(tree, id).SelectState]));
        }

        /// <summary>
        /// 顶级分类 pC 下的规则 pR：方法甲 pVA 有引用参照 pREF 的已验证表达式 pEA，方法乙 pVB 没有表达式
        /// </summary>
        private Models.Rule.Rule CreateBranch(string p)
        {
            // Going by this assertion, SaveRuleCatalog returns an empty string on success.
            Assert.Equal(string.Empty, ruleService.SaveRuleCatalog(new RuleCatalog { catalogId = p + "C", catalogName = p + "分类" }, null));
            // The reference is saved as validated, which keeps pEA from the unknown state that
            // unvalidated references give in the batch-down tree.
            ruleService.SaveReference(new Models.Rule.Reference { referenceId = p + "REF", referenceName = p + "参照", refCatalogId = "RCAT01", IsValidate = true });

            Models.Rule.Rule rule = new Models.Rule.Rule { ruleId = p + "R", ruleNo = p, ruleName = p + "规则", ruleCatalogId = p + "C", validSign = true, isSee = true, xtdwId = "MAIN" };
            RuleVerify verifyA = new RuleVerify { verifyId = p + "VA", ruleId = rule.ruleId, verifyName = "方法甲", expType = 1, xtdwId = "MAIN" };
            Expression expression = new Expression { expId = p + "EA", verifyId = verifyA.verifyId, ExpName = "表达式甲", formula = "A > 1", IsValidate = true, xtdwId = "MAIN" };
            // fetchType 3 is the value J30 filters on for reference items, which ties this item to
            // pREF.
            expression.expressionItemList.list.Add(new ExpressionItem { expItemId = p + "I", expId = expression.expId, expItemNo = 1, expItemName = "A", fetchType = 3, referenceId = p + "REF" });
            verifyA.expressionList.list.Add(expression);
            rule.ruleVerifyList.list.Add(verifyA);
            // Method B gets no expressions, so it is a sibling that nothing ticked should carry
            // along.
            rule.ruleVerifyList.list.Add(new RuleVerify { verifyId = p + "VB", ruleId = rule.ruleId, verifyName = "方法乙", expType = 1, xtdwId = "MAIN" });
            // The whole nested rule, with its methods, expression and item, is saved in the New
            // state.
            rule.bod.state = BOState.New;
            ruleService.SaveRule(rule);
            return rule;
        }

        private void DeleteBranch(string p, Models.Rule.Rule rule)
        {
            // The rule is deleted through SaveRule with the Delete state, the same way it was
            // created.
            rule.bod.state = BOState.Delete;
            ruleService.SaveRule(rule);
            // Only the id is filled in before the reference is saved in the Delete state.
            Models.Rule.Reference reference = new Models.Rule.Reference { referenceId = p + "REF" };
            reference.bod.state = BOState.Delete;
            ruleService.SaveReference(reference);
            // The catalog is removed last, after the rule under it and the reference; an empty
            // string again means success.
            Assert.Equal(string.Empty, ruleService.DeleteRuleCatalog(p + "C"));
        }

        #endregion
    }
}
