/*
 * Lets the user pick one audit method (RuleVerify) from a tree of rule catalogs, rules and methods
 * shown in a modal RadWindow. Each ShowDialog overload first settles which catalog, rule and
 * method lists to use. They come from the caller, from the shared DataBuffer, or are derived from
 * a filtered method list. It then opens the window hosting this control and builds the tree. OK
 * stores the chosen method in the controller's view model and closes with DialogResult true, so
 * the caller's Closed handler can read SelectedRuleVerify.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows;
using Telerik.Windows.Controls;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Common;
using PrileVex.Portal.Services.AppServices;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.AM.CommonModule.View.Interface;
using PrileVex.AM.ServiceProxy.Buffer;
using PrileVex.AM.ruleService.Helper;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Context;

namespace PrileVex.AM.CommonModule.View
{
    public partial class SelectSingleAMRuleVerifyView : UserControl, ISelectSingleRuleVerifyView
    {
        private int findNumber = 0;

        /// <summary>
        /// Its view model's SelectedRuleVerify list holds the method picked with OK; that list is
        /// the only place the choice is kept.
        /// </summary>
        private ISelectRuleVerifyController controller;
        /// <summary>
        /// Replaced by every LoadRuleVerifyTree call; tvRule_LoadOnDemand calls it, so a tree must
        /// be loaded before any node is expanded.
        /// </summary>
        private AMRuleVerifyTreeBuilder treeBuilder;

        /// <summary>
        /// Set by CreateRadWindow; the OK and Cancel handlers close whichever window was created
        /// last.
        /// </summary>
        private RadWindow dialogWindow;
        private string curKeyword;
        private IEnumerable<RadTreeViewItem> ruleVerifyList;

        public SelectSingleAMRuleVerifyView()
        {
            InitializeComponent();

            controller = new SelectRuleVerifyController();
        }

        public RuleVerify SelectedRuleVerify
        {
            get
            {
                // Only valid after OK has chosen a method. After Cancel, or before any choice,
                // list[0] throws. Each OK replaces the earlier choice, so list[0] is the method
                // chosen last with this view's controller.
                return controller.ViewModel.SelectedRuleVerify.list[0];
            }
        }

        #region ISelectSingleRuleVerifyView 成员

        /// <summary>
        /// Builds the tree from the three lists exactly as the caller passes them.
        /// </summary>
        public void ShowDialog(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<Rule> ruleList,
            IBusinessDataSetObject<RuleVerify> ruleVerifyList, EventHandler<WindowClosedEventArgs> window_Closed)
        {
            CreateRadWindow(window_Closed);

            LoadRuleVerifyTree(ruleCatalogList, ruleList, ruleVerifyList);
        }

        /// <summary>
        /// Uses the shared buffered lists, so the tree offers every buffered catalog, rule and
        /// method.
        /// </summary>
        public void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed)
        {
            CreateRadWindow(window_Closed);

            LoadRuleVerifyTree(DataBuffer.Instance.RuleCatalogList, DataBuffer.Instance.RuleList, DataBuffer.Instance.RuleVerifyList);
        }

        /// <summary>
        /// Filters the buffered methods by expType and unit, then lets the list-only overload
        /// derive matching rules and catalogs.
        /// </summary>
        public void ShowDialog(int expType, EventHandler<WindowClosedEventArgs> window_Closed)
        {
            IBusinessDataSetObject<RuleVerify> ruleVerifyList = DataBuffer.Instance.RuleVerifyList;
            ShowDialog(RefreshVerifyList(ruleVerifyList, expType), window_Closed);
        }


        public void ShowDialog(IBusinessDataSetObject<RuleVerify> ruleVerifyList, EventHandler<WindowClosedEventArgs> window_Closed)
        {
            // Rules and catalogs are derived from the methods, so the tree holds only branches
            // that lead to one of them.
            var ruleList = new RuleArchitectureData().GetRuleListByRuleVerifyList(ruleVerifyList);
            var ruleCatalogList = new RuleArchitectureData().GetRuleCatalogByRuleList(ruleList);

            CreateRadWindow(window_Closed);

            LoadRuleVerifyTree(ruleCatalogList, ruleList, ruleVerifyList);
        }

        /// <summary>
        /// Unlike the list-only overload, the window is created before the lists are fetched; the
        /// method list comes from GetHasDownRuleVerifyList.
        /// </summary>
        public void ShowDialogHadDown(EventHandler<WindowClosedEventArgs> window_Closed)
        {
            CreateRadWindow(window_Closed);

            var ruleVerifyList = new RuleArchitectureData().GetHasDownRuleVerifyList();
            var ruleList = new RuleArchitectureData().GetRuleListByRuleVerifyList(ruleVerifyList);
            var ruleCatalogList = new RuleArchitectureData().GetRuleCatalogByRuleList(ruleList);

            LoadRuleVerifyTree(ruleCatalogList, ruleList, ruleVerifyList);
        }

        public void LoadRuleVerifyTree(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            // Entries are removed from a copy, so the list passed in, such as the shared
            // DataBuffer list, keeps its expInvisible methods for every later caller.
            IBusinessDataSetObject<RuleVerify> visibleVerifyList = new BusinessDataSetObject<RuleVerify>(ruleVerifyList);
            foreach (RuleVerify ruleVerify in ruleVerifyList.list)
            {
                visibleVerifyList.list.Add(ruleVerify);
            }
            RefreshVerifyListForExpInvisible(visibleVerifyList);
            treeBuilder = new AMRuleVerifyTreeBuilder(this.tvRule, true,true);
            treeBuilder.BuilderTree(ruleCatalogList, ruleList, visibleVerifyList, null, null);
        }
        
        /// <summary>
        /// 清除 稽核表 中 对数据中心不可见的稽核方法
        /// </summary>
        /// <param name="verifyList"></param>
        private void RefreshVerifyListForExpInvisible(IBusinessDataSetObject<RuleVerify> verifyList)
        {
            // At the first data center nothing is removed; every other center loses methods
            // flagged expInvisible.
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                // Walking backwards keeps RemoveAt from shifting entries not yet checked; with
                // five entries, removing index 3 leaves indices 0 to 2 unchanged.
                for (int i = verifyList.list.Count - 1; i >= 0; i--)
                {
                    if (verifyList.list[i].expInvisible)
                    {
                        verifyList.list.RemoveAt(i);
                    }
                }
            }
        }

        private void CreateRadWindow(EventHandler<WindowClosedEventArgs> window_Closed)
        {
            dialogWindow = new RadWindow();
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialogWindow.WindowState = WindowState.Normal;
            dialogWindow.CanClose = true;
            dialogWindow.ResizeMode = ResizeMode.CanResize;
            dialogWindow.Background = new SolidColorBrush(Colors.White);
            dialogWindow.Header = "选择稽核内容";
            // The size and margin go on this control, which becomes the window content, so they
            // size the dialog body.
            this.Width = 600;
            this.Height = 480;
            this.Margin = new Thickness(10);
            dialogWindow.Content = this;
            // A null handler is allowed; the window then closes with no caller notified.
            if (window_Closed != null)
            {
                dialogWindow.Closed += window_Closed;
            }
            dialogWindow.ShowDialog();
        }

        #endregion

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only nodes whose Tag is a RuleVerify count; selecting a catalog or rule node shows
            // the prompt and leaves the window open.
            if (this.tvRule.SelectedItem != null && (this.tvRule.SelectedItem as RadTreeViewItem).Tag is RuleVerify)
            {
                var ruleVerify = (this.tvRule.SelectedItem as RadTreeViewItem).Tag as RuleVerify;
                // DialogResult is set before Close, so the Closed handler sees true.
                dialogWindow.DialogResult = true;
                // Clearing first keeps exactly one method in the list, the one that
                // SelectedRuleVerify returns.
                controller.ViewModel.SelectedRuleVerify.list.Clear();
                controller.ViewModel.SelectedRuleVerify.list.Add((this.tvRule.SelectedItem as RadTreeViewItem).Tag as RuleVerify);
                dialogWindow.Close();
            }
            else
            {
                Dialogs.Prompt("请选择稽核方法。", null);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only closes with DialogResult false and leaves the view model's list as it
            // was.
            dialogWindow.DialogResult = false;
            dialogWindow.Close();
        }

        private void tvRule_LoadOnDemand(object sender, RadRoutedEventArgs e)
        {
            // Child nodes are filled only when a node is expanded, by the builder of the last
            // loaded tree.
            RadTreeViewItem item = e.OriginalSource as RadTreeViewItem;
            treeBuilder.loadTreeItem(item);
        }

        private void tvRule_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first root node is expanded, and only when the tree has items.
            if (this.tvRule.HasItems)
            {
                RadTreeViewItem item = this.tvRule.ItemContainerGenerator.ContainerFromIndex(0) as RadTreeViewItem;
                item.IsExpanded = true;
            }
        }

        /// <summary>
        /// Returns a new list and leaves the input untouched. A method is kept when its expType
        /// matches, it is not stopped and its xtdwId equals the current unit code. Because the loop
        /// runs backwards, the result is reversed: matching input A, B, C gives C, B, A.
        /// </summary>
        private IBusinessDataSetObject<RuleVerify> RefreshVerifyList(IBusinessDataSetObject<RuleVerify> ruleVerifyList, int expType)
        {
            IBusinessDataSetObject<RuleVerify> retVerifyList = new BusinessDataSetObject<RuleVerify>();
            for (int i = ruleVerifyList.list.Count - 1; i >= 0; i--)
            {
                if (expType == ruleVerifyList.list[i].expType && !ruleVerifyList.list[i].isStop &&
                    ruleVerifyList.list[i].xtdwId == AppServices.Instance.SystemContext.GetUnitCode())
                {
                    // The first data center keeps every match; other centers keep only methods
                    // that are neither already down nor needing download.
                    if (SystemContextProxy.Instance.IsFirstDataCenter)
                    {
                        retVerifyList.list.Add(ruleVerifyList.list[i]);
                    }
                    else if (!ruleVerifyList.list[i].isAlreadyDown && !ruleVerifyList.list[i].isNeedDown)
                    {
                        retVerifyList.list.Add(ruleVerifyList.list[i]);
                    }
                }
            }
            // An empty result is returned as an empty list, which gives an empty tree.
            return retVerifyList;
        }
    }
}
