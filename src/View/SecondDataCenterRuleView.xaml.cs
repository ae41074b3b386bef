/*
 * Dialog body for picking rules from a second-level data center to import. ShowDialog stores the
 * rule controller, opens the modal window and loads the rule catalog tree once. The tree's
 * checkbox handlers add and remove Rule objects in the controller's CurDataCenterRuleList and
 * rebind gridRule to that list. The isFireEvent flag stops those handlers from acting again while
 * one of them is ticking or unticking related items. Double-click or the view action opens the
 * selected rule read-only; OK needs at least one rule plus a confirmation before closing with
 * DialogResult true, and Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.AM.Models;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Common;
using PrileVex.AM.Common.Dialog;
using Telerik.Windows;
using PrileVex.AM.Common.TreeDataBinding;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View
{
    using Rule = PrileVex.AM.Models.Rule.Rule;

    public partial class SecondDataCenterRuleView : UserControl, ISecondDataCenterRuleView
    {
        /// <summary>
        /// 规则集Controller
        /// </summary>
        private IRuleController ruleController = null;

        /// <summary>
        /// 表达式树构造器
        /// </summary>
        private RuleVerifyTreeBuilder treeBuilder;

        /// <summary>
        /// radwindow窗口是否执行treeItem的checked和Unchecked事件,用于解决IE7重绘问题
        /// </summary>
        private bool isFireEvent = true;

        public SecondDataCenterRuleView()
        {
            // The double-click handler is attached after the XAML parts exist, with
            // handledEventsToo set to true, so it runs even after the grid marks the event
            // handled.
            InitializeComponent();

            // 下面手动添加RadGridView的CellDoubleClick事件处理之所以用AddHandle方式而不用+=,是因为只有这样才能触发此事件
            this.gridRule.AddHandler(GridViewCellBase.CellDoubleClickEvent, new EventHandler<RadRoutedEventArgs>(OnCellDoubleClick), true); 
        }

        #region ISecondDataCenterRuleView成员

        /// <summary>
        /// 显示稽核规则窗口
        /// </summary>
        /// <param name="window_Closed"></param>
        public void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController)
        {
            // Stored before the window opens, since every handler below reaches the view model
            // through this controller.
            this.ruleController = ruleController;
            // Modal window of 800 by 600; window_Closed is passed on so the caller sees the
            // DialogResult set by OK or Cancel.
            Dialogs.ShowModelDialog(this, "二级数据中心稽核规则", window_Closed, null, new Size(800, 600));
                // 打开窗体时加载规则分类树
                Dispatcher.BeginInvoke(() =>
                {
                    // Deferred through the dispatcher so the tree loads after the window is shown.
                    // The empty-tree test means a view that already has a tree keeps it and its
                    // current selection. Otherwise the rule list is cleared, so a fresh load
                    // starts with nothing selected.
                    if (trvRuleCatalog.Items == null || trvRuleCatalog.Items.Count == 0)
                    {
                        // 实例化规则树 构造器
                        this.treeBuilder = new RuleVerifyTreeBuilder(new BusinessDataSetObject<RuleVerify>(),
                                                                       new RoutedEventHandler(this.TreeItem_Checked),
                                                                       new RoutedEventHandler(this.TreeItem_Unchecked),
                                                                       false);
                        ((IBusinessListObject<Rule>)(this.ruleController.ViewModel.CurDataCenterRuleList)).list.Clear();
                        // Loads from the current data center's appServer; the builder then turns
                        // CurDataCenterTreeNodeInfo into the root item.
                        this.ruleController.LoadDataCenterRuleTree(this.ruleController.ViewModel.CurDataCenter.appServer);
                        this.trvRuleCatalog.Items.Add(treeBuilder.BuilderTree(this.ruleController.ViewModel.CurDataCenterTreeNodeInfo));
                    }
                });
        }
       
        #endregion

        #region 事件

      
        #region RadGridView双击事件
        private void OnCellDoubleClick(object sender, RadRoutedEventArgs args)
        {
            GridViewCellBase cell = args.OriginalSource as GridViewCellBase;
            // Header cells are skipped, so double-clicking a column header does not open a rule.
            // LookOver_Click reads only gridRule.SelectedItem, so the null arguments are fine.
            if (cell.GetType() != typeof(GridViewHeaderCell))
            {
                LookOver_Click(null, null);
            }
        }

        #endregion

        #region TreeItem Checked事件
        /// <summary>
        /// 勾选树节点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeItem_Checked(object sender, RoutedEventArgs e)
        {
            // While isFireEvent is false, a cascade is in progress. Setting IsChecked on related
            // items raises Checked or Unchecked again, and this guard makes those nested calls do
            // nothing.
            if (this.isFireEvent)
            {
                Dispatcher.BeginInvoke(() =>
                    {
                        this.isFireEvent = false;
                        // Disabling the tree blocks user clicks until the queued reset below runs.
                        this.trvRuleCatalog.IsEnabled = false;

                        var objCheckedItem = sender as CheckBox;
                        var itemClicked = objCheckedItem.Tag as RadTreeViewItem;
                        // A node tagged with a Rule adds just that rule and ticks its ancestors.
                        // Any other node ticks its ancestors and every descendant, and each
                        // descendant's Rule is added.
                        if (itemClicked.Tag is Rule)
                        {
                            Rule ruleSelected = itemClicked.Tag as Rule;
                            this.ruleController.ViewModel.CurDataCenterRuleList.list.Add(ruleSelected);
                            this.SetSelectedParentItem(itemClicked as CommTreeViewItem, true);
                        }
                        else
                        {
                            this.SetSelectedItem(itemClicked as CommTreeViewItem, true);
                        }
                        GridVerifyBinding();
                        // Restoring the flag and the tree is queued to the dispatcher, so it runs
                        // after work already queued, not at this point.
                        Dispatcher.BeginInvoke((Action)delegate
                        {
                            this.isFireEvent = true;
                            this.trvRuleCatalog.IsEnabled = true;

                        });

                    });
            }
        }

        /// <summary>
        /// Ticks unticked ancestors first, then sets every descendant to isChecked.
        /// </summary>
        private void SetSelectedItem(CommTreeViewItem item, bool isChecked)
        {
            this.SetSelectedParentItem(item, isChecked);

            this.SetSelectedChildItem(item, isChecked);
        }

        private void SetSelectedParentItem(CommTreeViewItem item, bool isChecked)
        {
            // Example: ticking an item three levels deep ticks its parent and grandparent if they
            // are unticked. The walk stops at the first ancestor that is already ticked or
            // indeterminate (IsChecked null), and leaves it and everything above it unchanged.
            CommTreeViewItem parentItem = item.ParentItem as CommTreeViewItem;
            while (parentItem != null)
            {
                CheckBox checkBox = parentItem.CheckBox;
                if (checkBox.IsChecked == false && checkBox.IsChecked != null)
                {
                    checkBox.IsChecked = true;
                    parentItem = parentItem.ParentItem as CommTreeViewItem;
                }
                else
                {
                    break;
                }
            }
        }

        private void SetSelectedChildItem(CommTreeViewItem item, bool isChecked)
        {
            // Depth-first: each child's checkbox is set and its Rule, if any, is added to or
            // removed from CurDataCenterRuleList. The same is then done for that child's own
            // children.
            if (item.Items != null)
            {
                foreach (RadTreeViewItem childrenItem in item.Items)
                {
                    CheckBox checkBox = (childrenItem as CommTreeViewItem).CheckBox;
                    checkBox.IsChecked = isChecked;
                    if (childrenItem.Tag is Rule)
                    {
                        Rule rule = childrenItem.Tag as Rule;
                        if (isChecked)
                        {
                            this.ruleController.ViewModel.CurDataCenterRuleList.list.Add(rule);
                        }
                        else
                        {
                            // List.Remove drops only the first matching entry.
                            this.ruleController.ViewModel.CurDataCenterRuleList.list.Remove(childrenItem.Tag as Rule);
                        }
                    }
                    this.SetSelectedChildItem(childrenItem as CommTreeViewItem, isChecked);
                }
            }
        }

        #endregion

        #region 加载表达式Grid数据
        private void GridVerifyBinding()
        {
            // The grid shows the controller's list itself; Rebind makes it redraw after items were
            // added or removed in place.
            this.gridRule.ItemsSource = this.ruleController.ViewModel.CurDataCenterRuleList.list;
            this.gridRule.Rebind();
        }
        #endregion
        #region TreeItem Unchecked事件
        /// <summary>
        /// 处理树节点取消选中时事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeItem_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same guard and disable/re-enable sequence as TreeItem_Checked.
            if (this.isFireEvent)
            {
                Dispatcher.BeginInvoke(() =>
                    {
                        this.isFireEvent = false;
                        this.trvRuleCatalog.IsEnabled = false;

                        var objCheckedItem = sender as CheckBox;
                        var itemClicked = objCheckedItem.Tag as RadTreeViewItem;
                        // Unticking a Rule node removes only that rule; other nodes untick all
                        // descendants and remove their rules. Ancestors stay ticked in both cases.
                        if (itemClicked.Tag is Rule)
                        {
                            Rule ruleSelected = itemClicked.Tag as Rule;
                            this.ruleController.ViewModel.CurDataCenterRuleList.list.Remove(itemClicked.Tag as Rule);
                        }
                        else
                        {
                            this.SetSelectedChildItem(itemClicked as CommTreeViewItem, false);
                        }
                        GridVerifyBinding();
                        Dispatcher.BeginInvoke((Action)delegate
                        {
                            this.isFireEvent = true;
                            this.trvRuleCatalog.IsEnabled = true;

                        });
                    });
            }
        }

        #endregion
        #region 查看详情
        /// <summary>
        /// 查看详细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LookOver_Click(object sender, RoutedEventArgs e)
        {
            // Works from the grid's selected row, so the button and the double-click path behave
            // the same.
            Rule ruleChecked = this.gridRule.SelectedItem as Rule;
            if (ruleChecked == null)
            {
                Dialogs.Prompt("请选择要查看的规则", null);
                return;
            }
            string appServer = ruleController.ViewModel.CurDataCenter.appServer;
            // A detail copy is fetched from the data center's app server. The context is switched
            // to that server before the editor opens in See mode.
            Rule ruleClone = ruleController.GetRuleDetail(appServer, ruleChecked);
            SystemContextProxy.Instance.SwitchContext(appServer);
            ruleController.ModifyRule(ruleClone, 1, RuleEditView.RuleEditViewWindowType.See);
        }
        #endregion
        #region 取消引用稽核规则
        /// <summary>
        /// 点击确定引用稽核规则按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation prompt appears only when at least one rule is ticked.
            if (this.CheckInput())
            {
                string msg = "从二级数据中心引用稽核规则后，请打开\n每一个规则表达式，验证并确认引用的规\n则及稽核方法、表达式、参照值项的有效\n性。";
                Dialogs.Prompt(msg, new EventHandler<WindowClosedEventArgs>(RefConfirm_Close));
            }
        }

        /// <summary>
        /// 提示确认窗口关闭事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefConfirm_Close(object sender, WindowClosedEventArgs e)
        {
            // Only a confirmed prompt closes the host RadWindow with DialogResult true; any other
            // result leaves this dialog open for more changes.
            if (e.DialogResult == true)
            {
                (this.Parent as RadWindow).DialogResult = true;
                (this.Parent as RadWindow).Close();
            }
        }
        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as RadWindow).DialogResult = false;
            (this.Parent as RadWindow).Close();
        }

        /// <summary>
        /// 检验输入是否通过
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // With no rule ticked there is nothing to import.
            if (this.ruleController.ViewModel.CurDataCenterRuleList == null || this.ruleController.ViewModel.CurDataCenterRuleList.list == null || this.ruleController.ViewModel.CurDataCenterRuleList.list.Count == 0)
            {
                Dialogs.Prompt("请选择要引用的规则!", null);
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Check handler driven by the RadTreeView item's data. Only a node whose nodeData is a
        /// Rule is added, and the list is created when the view model has none.
        /// </summary>
        private void RuleCatalog_Checked(object sender, RadRoutedEventArgs e)
        {
            RadTreeViewItem rtvi = e.Source as RadTreeViewItem;
            TreeNodeInfo treeNode = rtvi.Item as TreeNodeInfo;
            IBusinessDataSetObject<Rule> ruleList = ruleController.ViewModel.CurDataCenterRuleList;
            if (treeNode.nodeData is Rule)
            {
                if (ruleList == null)
                {
                    ruleList = new BusinessDataSetObject<Rule>();
                    ruleController.ViewModel.CurDataCenterRuleList = ruleList;
                }
                Rule rule = treeNode.nodeData as Rule;
                bool exists = false;
                // Linear scan by ruleId. Example: with rules A and B listed, ticking B again finds
                // it at index 1, so the list and grid stay unchanged.
                for (int j = 0; j < ruleList.list.Count; j++)
                {
                    Rule ruleInner = ruleList.list[j];
                    if (rule.ruleId.Equals(ruleInner.ruleId))
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    ruleList.list.Add(rule);
                    gridRule.ItemsSource = ruleList.list;
                    gridRule.Rebind();
                }
            }
            // Any node with children is expanded fully, whether or not it holds a Rule.
            if (rtvi.HasItems)
            {
                rtvi.ExpandAll();
            }
        }

        private void RuleCatalog_Unchecked(object sender, RadRoutedEventArgs e)
        {
            RadTreeViewItem rtvi = e.Source as RadTreeViewItem;
            TreeNodeInfo treeNode = rtvi.Item as TreeNodeInfo;
            IBusinessDataSetObject<Rule> ruleList = ruleController.ViewModel.CurDataCenterRuleList;
            if (treeNode.nodeData is Rule)
            {
                Rule rule = treeNode.nodeData as Rule;
                // Scans from the end and removes only the last entry whose ruleId matches, then
                // stops.
                for (int j = ruleList.list.Count - 1; j >= 0; j--)
                {
                    Rule ruleInner = ruleList.list[j];
                    if (rule.ruleId.Equals(ruleInner.ruleId))
                    {
                        ruleList.list.RemoveAt(j);
                        break;
                    }
                }
                // Assigns the same list object back to the view model.
                ruleController.ViewModel.CurDataCenterRuleList = ruleList;
            }
            // The grid is rebound for any node, Rule or not, whenever a list exists.
            if(ruleList != null) {
                gridRule.ItemsSource = ruleController.ViewModel.CurDataCenterRuleList.list;
                gridRule.Rebind();
            }
        }
        #endregion
    }
}
