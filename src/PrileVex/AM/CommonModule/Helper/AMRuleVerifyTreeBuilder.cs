/*
 * Fills a RadTreeView from catalog, rule and verify lists, using RuleVerifyTreeNodes for
 * structure. BuilderTree stores the lists and adds the top catalogs. MakeItem creates each item
 * and, when not lazy, recurses through loadTreeItem, so the whole tree is built at once. In lazy
 * mode, loadTreeItem has to be called for an item when it is expanded. The selected and disabled
 * lists are read as each verify item is created.
 */
using System.Linq;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;
using Telerik.Windows.Controls;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.CommonModule.Helper
{
    /// <summary>
    /// 把分类、规则和稽核方法建成 RadTreeView 的节点（分类 → 规则 → 稽核方法），节点的 Tag 是其对象
    /// </summary>
    public class AMRuleVerifyTreeBuilder
    {
        private readonly RadTreeView treeView;
        private readonly bool isLoadOnDemand;
        private readonly bool isShowRuleVerify;
        /// <summary>
        /// Set by BuilderTree and used by loadTreeItem, so BuilderTree has to run first.
        /// </summary>
        private RuleVerifyTreeNodes nodes;
        private IBusinessDataSetObject<RuleVerify> selectedRuleVerifyList;
        private IBusinessDataSetObject<RuleVerify> disabledRuleVerifyList;

        /// <param name="isLoadOnDemand">下级节点在展开时才建（loadTreeItem），否则一次建全</param>
        /// <param name="isShowRuleVerify">规则下是否建稽核方法</param>
        public AMRuleVerifyTreeBuilder(RadTreeView treeView, bool isLoadOnDemand, bool isShowRuleVerify)
        {
            this.treeView = treeView;
            this.isLoadOnDemand = isLoadOnDemand;
            this.isShowRuleVerify = isShowRuleVerify;
        }

        /// <summary>
        /// 换掉树上原有的节点，建顶级分类；已选中的稽核方法节点建成选中的，不可选中的建成不可用的
        /// </summary>
        public void BuilderTree(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList,
            IBusinessDataSetObject<RuleVerify> selectedRuleVerifyList, IBusinessDataSetObject<RuleVerify> disabledRuleVerifyList)
        {
            this.nodes = new RuleVerifyTreeNodes(ruleCatalogList, ruleList, ruleVerifyList);
            this.selectedRuleVerifyList = selectedRuleVerifyList;
            this.disabledRuleVerifyList = disabledRuleVerifyList;

            // The tree's lazy loading is set to match the builder's mode before any items are
            // added.
            this.treeView.IsLoadOnDemandEnabled = this.isLoadOnDemand;
            this.treeView.Items.Clear();
            foreach (RuleCatalog catalog in this.nodes.TopCatalogs())
            {
                this.treeView.Items.Add(this.MakeItem(catalog));
            }
        }

        /// <summary>
        /// 建节点的下级节点；已建过的不再建
        /// </summary>
        public void loadTreeItem(RadTreeViewItem item)
        {
            // HasItems stops a repeated expand from adding children twice; when verifies are
            // hidden, rules stop here and stay leaves.
            if (item == null || item.HasItems || (item.Tag is Rule && !this.isShowRuleVerify))
            {
                return;
            }
            foreach (object child in this.nodes.Children(item.Tag))
            {
                item.Items.Add(this.MakeItem(child));
            }
        }

        private RadTreeViewItem MakeItem(object nodeData)
        {
            RadTreeViewItem item = new RadTreeViewItem();
            item.Tag = nodeData;
            // Any tag that is neither a catalog nor a rule is cast to RuleVerify, so nodes must
            // yield only these three types.
            if (nodeData is RuleCatalog)
            {
                item.Header = ((RuleCatalog)nodeData).catalogName;
            }
            else if (nodeData is Rule)
            {
                item.Header = ((Rule)nodeData).ruleName;
            }
            else
            {
                RuleVerify ruleVerify = (RuleVerify)nodeData;
                item.Header = ruleVerify.verifyName;
                // Matching goes by verifyId rather than by reference, so copies from another load
                // still show as selected or disabled.
                item.IsSelected = Contains(this.selectedRuleVerifyList, ruleVerify);
                item.IsEnabled = !Contains(this.disabledRuleVerifyList, ruleVerify);
            }
            // Eager mode recurses depth first here, so each returned item already carries its
            // whole subtree.
            if (!this.isLoadOnDemand)
            {
                this.loadTreeItem(item);
            }
            return item;
        }

        private static bool Contains(IBusinessDataSetObject<RuleVerify> ruleVerifyList, RuleVerify ruleVerify)
        {
            // A null list matches nothing, and null entries in the list are skipped.
            return ruleVerifyList != null && ruleVerifyList.list.Any(v => v != null && v.verifyId == ruleVerify.verifyId);
        }
    }
}
