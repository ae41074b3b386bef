/*
 * Builds the method-picker tree from small in-memory lists and checks its shape and tick states.
 * Tree passes catalogs, three rules, four methods and the selected and read-only method lists to
 * DBAdapter.adapter. Shape, All, Node and States then walk the returned nodes recursively through
 * ChildNodeList. The click tests call selectedAMTreeNodeInfo and then seleteParentAMTreeNodeInfo
 * on the same node, and the expected states depend on that order.
 */
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.CommonModule.NavData;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    /// <summary>
    /// The method pickers' tree (DBAdapter, TreeNodeCreaterFactory) over the store's catalogs
    /// RC01 > RC011, RC012 and the top catalogs RC02, RC03.
    /// </summary>
    public class MethodPickerTests
    {
        /// <summary>
        /// Copies any sequence into the set type the adapter takes, appending in enumeration order;
        /// an empty sequence gives an empty set.
        /// </summary>
        private static BusinessDataSetObject<T> ListOf<T>(IEnumerable<T> items)
        {
            BusinessDataSetObject<T> list = new BusinessDataSetObject<T>();
            foreach (T item in items)
            {
                list.list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Splits a comma list such as "RC011,RC01" into catalogs whose id and name are both the
        /// given text, keeping the input order so the tests can show order does not matter.
        /// </summary>
        private static BusinessDataSetObject<RuleCatalog> Catalogs(string ids)
        {
            return ListOf(ids.Split(',').Select(id => new RuleCatalog { catalogId = id, catalogName = id }));
        }

        /// <summary>
        /// Empty segments are filtered out, so Verifies("") gives an empty set rather than one
        /// method with an empty id; every method made here is owned by rule R1.
        /// </summary>
        private static BusinessDataSetObject<RuleVerify> Verifies(string ids)
        {
            return ListOf(ids.Split(',').Where(id => id.Length > 0).Select(id => new RuleVerify { verifyId = id, verifyName = id, ruleId = "R1" }));
        }

        // R1 in RC011 with V1, V2; R2 in RC02 without methods; R3 and V3, V4 belong to nothing given.
        private static IBusinessDataSetObject<AMTreeNodeInfo> Tree(string catalogIds, string selectedIds, string readOnlyIds)
        {
            BusinessDataSetObject<Models.Rule.Rule> rules = ListOf(new[]
            {
                new Models.Rule.Rule { ruleId = "R1", ruleName = "R1", ruleCatalogId = "RC011" },
                new Models.Rule.Rule { ruleId = "R2", ruleName = "R2", ruleCatalogId = "RC02" },
                new Models.Rule.Rule { ruleId = "R3", ruleName = "R3", ruleCatalogId = "RCX" }
            });
            // V1 and V2 belong to R1; V3 hangs off R3 and V4 off a rule id not in the list, and
            // the shape tests show that neither appears.
            BusinessDataSetObject<RuleVerify> verifies = Verifies("V1,V2");
            verifies.list.Add(new RuleVerify { verifyId = "V3", verifyName = "V3", ruleId = "R3" });
            verifies.list.Add(new RuleVerify { verifyId = "V4", verifyName = "V4", ruleId = "RX" });
            // Selected and read-only ids also go through Verifies, so those lists hold separate
            // RuleVerify objects that share ids with the tree's methods.
            return new DBAdapter().adapter(Catalogs(catalogIds), rules, verifies, Verifies(selectedIds), Verifies(readOnlyIds));
        }

        /// <summary>
        /// Reads the id from whichever of the three payload types the node carries; any other
        /// payload makes the final cast throw InvalidCastException.
        /// </summary>
        private static string Id(AMTreeNodeInfo node)
        {
            RuleCatalog catalog = node.TreeNodeData as RuleCatalog;
            Models.Rule.Rule rule = node.TreeNodeData as Models.Rule.Rule;
            return catalog != null ? catalog.catalogId : rule != null ? rule.ruleId : ((RuleVerify)node.TreeNodeData).verifyId;
        }

        /// <summary>
        /// Renders a subtree as comma-joined ids with children in brackets, e.g.
        /// RC01(RC011(R1(V1,V2))),RC02(R2); leaves get no brackets, and the adapter's sibling order
        /// shows directly.
        /// </summary>
        private static string Shape(IEnumerable<AMTreeNodeInfo> nodes)
        {
            return string.Join(",", nodes.Select(n => Id(n) + (n.ChildNodeList.list.Count == 0 ? "" : "(" + Shape(n.ChildNodeList.list) + ")")));
        }

        /// <summary>
        /// Flattens depth-first, each node before its children, which fixes the order in which
        /// States prints the nodes.
        /// </summary>
        private static IEnumerable<AMTreeNodeInfo> All(IEnumerable<AMTreeNodeInfo> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(All(n.ChildNodeList.list)));
        }

        /// <summary>
        /// Single throws unless exactly one node carries the id, so a duplicated or missing node
        /// fails the test right here.
        /// </summary>
        private static AMTreeNodeInfo Node(IBusinessDataSetObject<AMTreeNodeInfo> tree, string id)
        {
            return All(tree.list).Single(n => Id(n) == id);
        }

        /// <summary>
        /// Codes each node's state: U unticked, S ticked, and an L prefix for the disabled
        /// variants; any other state makes the dictionary lookup throw.
        /// </summary>
        private static string States(IBusinessDataSetObject<AMTreeNodeInfo> tree)
        {
            Dictionary<AMSelectStateType, string> codes = new Dictionary<AMSelectStateType, string>
            {
                { AMSelectStateType.UnSelectedAndEnable, "U" },
                { AMSelectStateType.SelectedAndEnable, "S" },
                { AMSelectStateType.UnSelectedAndDisableAndParentCanSelect, "LU" },
                { AMSelectStateType.SelectedAndDisableAndParentCanSelect, "LS" }
            };
            return string.Join(" ", All(tree.list).Select(n => Id(n) + ":" + codes[n.SelectState]));
        }

        /// <summary>
        /// Input order does not matter: RC011 listed before RC01 still nests under it, a child
        /// catalog given without its parent becomes a top node, and a catalog without rules is a
        /// leaf, as RC012 shows.
        /// </summary>
        [Theory]
        [InlineData("RC011,RC01,RC02", "RC01(RC011(R1(V1,V2))),RC02(R2)")]
        [InlineData("RC011", "RC011(R1(V1,V2))")]
        [InlineData("RC012,RC01", "RC01(RC012)")]
        public void CatalogsNestByTheirParentsAndRulesAndMethodsHangUnderTheirOwners(string catalogIds, string shape)
        {
            Assert.Equal(shape, Shape(Tree(catalogIds, "", "").list));
        }

        /// <summary>
        /// With only V1 selected, R1 has one of two methods ticked and stays U, as do its catalogs;
        /// with both ticked every ancestor turns S. A read-only V2 reads LU yet does not stop its
        /// parents from reaching S, while all-read-only methods lock the whole chain. RC02 and R2
        /// have no methods and read LU in every case here.
        /// </summary>
        [Theory]
        [InlineData("V1", "", "RC01:U RC011:U R1:U V1:S V2:U RC02:LU R2:LU")]
        [InlineData("V1,V2", "", "RC01:S RC011:S R1:S V1:S V2:S RC02:LU R2:LU")]
        [InlineData("V1", "V2", "RC01:S RC011:S R1:S V1:S V2:LU RC02:LU R2:LU")]
        [InlineData("V1,V2", "V1,V2", "RC01:LS RC011:LS R1:LS V1:LS V2:LS RC02:LU R2:LU")]
        [InlineData("", "V1,V2", "RC01:LU RC011:LU R1:LU V1:LU V2:LU RC02:LU R2:LU")]
        public void MethodsAreTickedWhenSelectedAndLockedWhenReadOnlyAndParentsFollowTheirChildren(string selectedIds, string readOnlyIds, string states)
        {
            Assert.Equal(states, States(Tree("RC01,RC011,RC02", selectedIds, readOnlyIds)));
        }

        [Fact]
        public void ASelectedMethodsNodeHoldsTheSelectedListsOwnObject()
        {
            // The selected list and the method list hold distinct objects with the same id V1; the
            // read-only list is passed as null.
            BusinessDataSetObject<RuleVerify> selected = Verifies("V1");
            BusinessDataSetObject<RuleVerify> verifies = Verifies("V1");
            BusinessDataSetObject<Models.Rule.Rule> rules = ListOf(new[] { new Models.Rule.Rule { ruleId = "R1", ruleCatalogId = "RC02" } });

            IBusinessDataSetObject<AMTreeNodeInfo> tree = new DBAdapter().adapter(Catalogs("RC02"), rules, verifies, selected, null);

            // Assert.Same compares references, so the V1 node must carry the selected list's
            // object, not the one from the method list.
            Assert.Same(selected.list[0], Node(tree, "V1").TreeNodeData);
        }

        /// <summary>
        /// In the last case, V1 is read-only and selected and V2 selected; clicking RC01 off clears
        /// V2 but leaves V1 at LS, and with V2 unticked R1 and both catalogs become U. In the first
        /// case, ticking R1 turns V1 to S, leaves read-only V2 at LU, and the parents still become
        /// S.
        /// </summary>
        [Theory]
        [InlineData("R1", true, "", "V2", "RC01:S RC011:S R1:S V1:S V2:LU RC02:LU R2:LU")]
        [InlineData("V1", false, "V1,V2", "", "RC01:U RC011:U R1:U V1:U V2:S RC02:LU R2:LU")]
        [InlineData("RC01", true, "", "", "RC01:S RC011:S R1:S V1:S V2:S RC02:LU R2:LU")]
        [InlineData("RC01", false, "V1,V2", "V1", "RC01:U RC011:U R1:U V1:LS V2:U RC02:LU R2:LU")]
        public void ClickingANodeSetsItsUnlockedMethodsAndRecomputesItsParents(string clickedId, bool isSelected, string selectedIds, string readOnlyIds, string states)
        {
            IBusinessDataSetObject<AMTreeNodeInfo> tree = Tree("RC01,RC011,RC02", selectedIds, readOnlyIds);
            AMTreeNodeInfo clicked = Node(tree, clickedId);

            // The subtree is set first and the ancestors are recomputed from it afterwards; in the
            // V1 case, reversing the calls would rebuild the parents while V1 was still ticked.
            TreeNodeCreaterFactory.selectedAMTreeNodeInfo(clicked, isSelected);
            TreeNodeCreaterFactory.seleteParentAMTreeNodeInfo(clicked);

            Assert.Equal(states, States(tree));
        }

        /// <summary>
        /// The list runs from the root down to the direct parent and leaves out the node itself; a
        /// top catalog gives an empty list.
        /// </summary>
        [Theory]
        [InlineData("V1", "RC01,RC011,R1")]
        [InlineData("RC01", "")]
        public void ParentsOfANodeComeTopFirst(string id, string parentIds)
        {
            IBusinessDataSetObject<AMTreeNodeInfo> tree = Tree("RC01,RC011,RC02", "", "");

            Assert.Equal(parentIds, string.Join(",", TreeNodeCreaterFactory.getParentAMTreeNodeInfo(Node(tree, id)).Select(Id)));
        }
    }
}
