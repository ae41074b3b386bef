/*
 * Shows a modal Telerik window in which the user picks rule verify items from a catalog, rule and
 * verify tree, while a grid lists the current picks. The ShowDialog variants differ only in where
 * the catalog, rule and verify lists come from: each creates and shows the window, then calls
 * LoadRuleVerifyTree, which copies the selections, builds the tree nodes, initialises the
 * controller and binds both controls. Clicking a node's image toggles its selection and keeps the
 * controller's dictionary and selected list in step. Keyword search walks a cached flat node list,
 * expands the ancestors and then scrolls with a timer until the found item can be selected. OK and
 * Cancel set DialogResult and close the window, and the caller's Closed handler reads
 * SelectedRuleVerify.
 */
#region using...
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.Rule;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.CommonModule.Helper;
using PrileVex.RIA.Base.BO; 
using PrileVex.AM.CommonModule.NavData;
using PrileVex.RIA.Base.Util.Serilialier;
using PrileVex.RIA.Base.BO.Generic;
using System.Windows.Threading;
using PrileVex.AM.ServiceProxy.Buffer;
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.ruleService.Helper;
#endregion

namespace PrileVex.AM.Rule.View
{
    public partial class SelectMultiAMRuleVerifyView : UserControl
    {
        #region property and cstor
        private int findNumber = 0;
        private int itemCount = 0;
        private double verticalOffset = 0;
        private bool isStop = false;
        /// <summary>
        /// Position in the flattened node list where the next keyword search resumes. It is set to
        /// 0 when the keyword changes or when a search reaches the end.
        /// </summary>
        private int startIndex = 0;
        private string curKeyword;
        /// <summary>
        /// Keyword of the previous search. A different keyword restarts the search from the top of
        /// the tree.
        /// </summary>
        private string lastSearchText = string.Empty;
        private IEnumerable<RadTreeViewItem> ruleVerifyList;
        /// <summary>
        /// Drives tmrDown_Tick. It is started by LocateItem once every ancestor of the found node
        /// has been expanded, and stopped when the node's container is found.
        /// </summary>
        DispatcherTimer tmrDown;
        private ISelectRuleVerifyController controller;
        private AMRuleVerifyTreeBuilder treeBuilder;
        private RadWindow dialogWindow;

        public IBusinessDataSetObject<RuleVerify> SelectedRuleVerify
        {
            // Returns the JSON copy of the caller's selection that LoadRuleVerifyTree stores, not
            // the object the caller passed in.
            get { return this.controller.ViewModel.SelectedRuleVerifyBak; }
        }

        /// <summary>
        /// Node found by the last keyword search. tmrDown_Tick keeps scrolling until a container
        /// exists for it.
        /// </summary>
        AMTreeNodeInfo selectedItem;

        /// <summary>
        /// Pre-order flattening of the whole tree, built on first use by getAMTreeNodeInfoList.
        /// </summary>
        IList<AMTreeNodeInfo> dataList;

        private bool isHideOkButton;
        /// <summary>
        /// 隐藏ok按钮和取消按钮
        /// </summary>
        public bool IsHideOkButton
        {
            get { return this.isHideOkButton; }
            set { this.isHideOkButton = value; }
        }

        private bool isReadOnly;
        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set { this.isReadOnly = value; }
        }

        public SelectMultiAMRuleVerifyView()
        {
            this.InitializeComponent();
            // The final true registers the handler for events that are already handled, so a
            // double-click reaches OnCellDoubleClick even when the grid itself has consumed it.
            this.gridVerify.AddHandler(GridViewCellBase.CellDoubleClickEvent, new EventHandler<Telerik.Windows.RadRoutedEventArgs>(OnCellDoubleClick), true);
            this.controller = new SelectRuleVerifyController();
            tmrDown = new DispatcherTimer();
            // TimeSpan(long) takes ticks, so this interval is 500 ticks, which is 50 microseconds.
            tmrDown.Interval = new TimeSpan(500);
            tmrDown.Tick += new EventHandler(tmrDown_Tick);
        }

        /// <summary>
        /// Offers every rule verify that GetNotStopRuleVerifyList returns, grouped under the
        /// buffered catalog list and the rules from GetNotStopRule.
        /// </summary>
        public void ShowDialog(IBusinessDataSetObject<RuleVerify> selectedRuleVerify, IBusinessDataSetObject<RuleVerify> unChangeSelecteRuleVerify, EventHandler<WindowClosedEventArgs> window_Closed)
        {
            this.CreateRadWindow(window_Closed);
            // Resetting the flag before SetFormState leaves the OK and Cancel buttons visible on
            // this path.
            this.IsHideOkButton = false;
            this.SetFormState();
            this.LoadRuleVerifyTree(DataBuffer.Instance.RuleCatalogList, new RuleArchitectureData().GetNotStopRule(),  new RuleArchitectureData().GetNotStopRuleVerifyList(), selectedRuleVerify, unChangeSelecteRuleVerify);
        }
        /// <summary>
        /// Offers only the given verifies, with the rules and catalogs derived from them, so the
        /// tree contains no branch without a verify.
        /// </summary>
        public void ShowDialog(IBusinessDataSetObject<RuleVerify> ruleVerifyList, IBusinessDataSetObject<RuleVerify> selectedRuleVerify, IBusinessDataSetObject<RuleVerify> unChangeSelecteRuleVerify, EventHandler<WindowClosedEventArgs> window_Closed)
        {
            IBusinessDataSetObject<PrileVex.AM.Models.Rule.Rule> ruleList = new RuleArchitectureData().GetRuleListByRuleVerifyList(ruleVerifyList);
            IBusinessDataSetObject<RuleCatalog> ruleCatalogList = new RuleArchitectureData().GetRuleCatalogByRuleList(ruleList);
            this.CreateRadWindow(window_Closed); 
            this.IsHideOkButton = false;
            this.SetFormState(); 
            this.LoadRuleVerifyTree(ruleCatalogList, ruleList, ruleVerifyList, selectedRuleVerify, unChangeSelecteRuleVerify);
        }
        /// <summary>
        /// Same as the previous overload, but the verify list comes from GetHasDownRuleVerifyList.
        /// </summary>
        public void ShowDialogHasDown(IBusinessDataSetObject<RuleVerify> selectedRuleVerify, IBusinessDataSetObject<RuleVerify> unChangeSelecteRuleVerify, EventHandler<WindowClosedEventArgs> window_Closed)
        {
            this.CreateRadWindow(window_Closed);
            this.IsHideOkButton = false;
            this.SetFormState(); 
            IBusinessDataSetObject<RuleVerify> ruleVerifyList = new RuleArchitectureData().GetHasDownRuleVerifyList();
            IBusinessDataSetObject<PrileVex.AM.Models.Rule.Rule> ruleList = new RuleArchitectureData().GetRuleListByRuleVerifyList(ruleVerifyList);
            IBusinessDataSetObject<RuleCatalog> ruleCatalogList = new RuleArchitectureData().GetRuleCatalogByRuleList(ruleList);
            this.LoadRuleVerifyTree(ruleCatalogList, ruleList, ruleVerifyList, selectedRuleVerify, unChangeSelecteRuleVerify);
        }
        public void LoadRuleVerifyTree(IBusinessDataSetObject<RuleCatalog> ruleCatalogList,IBusinessDataSetObject<PrileVex.AM.Models.Rule.Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList, IBusinessDataSetObject<RuleVerify> selectedRuleVerify, IBusinessDataSetObject<RuleVerify> readOnlySelectedRuleVerify)
        {
            // The JSON round trip makes an independent copy, so ticking and unticking in the
            // dialog changes this copy and not the caller's list.
            this.controller.ViewModel.SelectedRuleVerifyBak = JsonSerialize.ToObject<BusinessDataSetObject<RuleVerify>>(JsonSerialize.ToJson(selectedRuleVerify));
            IBusinessDataSetObject<RuleVerify> readOnlySelectedRuleVerifyBak;
            if (readOnlySelectedRuleVerify != null)
            {
                // A null read-only list is replaced by an empty one, so later steps never see
                // null.
                readOnlySelectedRuleVerifyBak = JsonSerialize.ToObject<BusinessDataSetObject<RuleVerify>>(JsonSerialize.ToJson(readOnlySelectedRuleVerify));
            }
            else readOnlySelectedRuleVerifyBak = new BusinessDataSetObject<RuleVerify>();

            #region 把非稽核项目改为不可见的稽核重新挂载到不可变列表里面
            this.RefreshUnchangeVerifyListForExpInvisible(ruleVerifyList, readOnlySelectedRuleVerifyBak); 
            #endregion  

            DBAdapter DBAdapter = new DBAdapter(); 
            if (IsReadOnly)
            {
                // In read-only mode the tree is built without any selection information.
                this.controller.ViewModel.RuleVerifyAMTreeNodeInfoList = DBAdapter.adapter(ruleCatalogList, ruleList, ruleVerifyList); 
            }
            else
            { 
                this.controller.ViewModel.RuleVerifyAMTreeNodeInfoList = DBAdapter.adapter(ruleCatalogList, ruleList, ruleVerifyList, this.controller.ViewModel.SelectedRuleVerifyBak, readOnlySelectedRuleVerifyBak);
            }   
            // Init receives the copies made above, so it must run after them and before
            // GridVerifyBinding, which reads the controller's view model.
            this.controller.Init(this.controller.ViewModel.SelectedRuleVerifyBak, readOnlySelectedRuleVerifyBak);
            this.GridVerifyBinding();
            this.RuleTreeBinding();
        }
         
        public void SetFormState()
        {
            // Only collapses the controls; it never makes them visible again.
            if (isHideOkButton)
            {
                btnOK.Visibility = Visibility.Collapsed;
                btnCancel.Visibility = Visibility.Collapsed;
                txtSelectHint.Visibility = Visibility.Collapsed;
            }
        }
        #endregion  
         

        private void ShowDialog(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<PrileVex.AM.Models.Rule.Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList, IBusinessDataSetObject<RuleVerify> selectedRuleVerify, IBusinessDataSetObject<RuleVerify> unChangeSelecteRuleVerify, EventHandler<WindowClosedEventArgs> window_Closed)
        {  
            this.CreateRadWindow(window_Closed);
            this.IsHideOkButton = false;
            this.SetFormState();
            this.LoadRuleVerifyTree(ruleCatalogList, ruleList, ruleVerifyList, selectedRuleVerify, unChangeSelecteRuleVerify);
        }
         

        /// <summary>
        /// Outside the first data center, each verify flagged expInvisible is cloned and appended
        /// to the unchangeable list, which LoadRuleVerifyTree then passes to the tree builder and
        /// the controller. On the first data center the list is left as it is.
        /// </summary>
        private void RefreshUnchangeVerifyListForExpInvisible(IBusinessDataSetObject<RuleVerify> verifyList, IBusinessDataSetObject<RuleVerify> unChangeVerifyList)
        {
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                foreach (RuleVerify item in verifyList.list)
                {
                    if (item.expInvisible)
                    {
                        RuleVerify itemCopy = item.Clone() as RuleVerify;
                        unChangeVerifyList.list.Add(itemCopy);
                    }
                }
            }
        }
         
        #region private method

        /// <summary>
        /// Wraps this control in a new window every time it is called, so each ShowDialog call
        /// replaces dialogWindow.
        /// </summary>
        private void CreateRadWindow(EventHandler<WindowClosedEventArgs> window_Closed)
        {
            this.dialogWindow = new RadWindow();
            this.dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.dialogWindow.WindowState = WindowState.Normal;
            this.dialogWindow.CanClose = true;
            this.dialogWindow.ResizeMode = ResizeMode.CanResize;
            this.dialogWindow.Background = new SolidColorBrush(Colors.White);
            this.dialogWindow.Header = "选择稽核内容";
            // These sizes apply to this control, which becomes the window's content on the next
            // line.
            this.Width = 700;
            this.Height = 480;
            this.Margin = new Thickness(10);
            this.dialogWindow.Content = this;
            if (window_Closed != null)
            {
                // The caller's handler runs when the window closes, after OK_Click or Cancel_Click
                // has set DialogResult.
                this.dialogWindow.Closed += window_Closed;
            }
            this.dialogWindow.ShowDialog();  
        }

        private void GridVerifyBinding()
        { 
            // The grid shows the controller's SelectedRuleVerify list. Rebind refreshes it after
            // Image_MouseLeftButtonUp has added or removed items.
            this.gridVerify.ItemsSource = this.controller.ViewModel.SelectedRuleVerify.list;
            this.gridVerify.Rebind();
        }

        private void RuleTreeBinding()
        { 
            this.tvRule.ItemsSource = this.controller.ViewModel.RuleVerifyAMTreeNodeInfoList.list; 
        }

        #endregion

        #region event

        private void Key_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter works like the locate button, so pressing it again moves on to the next
                // match.
                this.Locate_Click(null, null);
            }
        } 

        /// <summary>
        /// Searches the flattened node list from startIndex for the next verify node whose display
        /// name contains the keyword. For 5 nodes with matches at 1 and 3, the first call selects 1
        /// and leaves startIndex at 2, and the second selects 3 and leaves it at 4. The third call
        /// checks 4, reaches 5, which equals Count, then prompts and resets to 0.
        /// </summary>
        private void Locate_Click(object sender, RoutedEventArgs e)
        {
            // Lets the timer run again after a previous search stopped it.
            isStop = false;
            IList<AMTreeNodeInfo> amTreeNodeInfoList = this.getAMTreeNodeInfoList(); 
            string curKeyword = this.txtKey.Text.Trim();
            if (!string.IsNullOrEmpty(curKeyword))
            {
                if (curKeyword != lastSearchText)
                {//让控件滚动到起始位置开始搜索
                    startIndex = 0;
                    tvRule.CollapseAll();
                    // Scrolls back to the top and collapses the tree because the search restarts
                    // from the first node.
                    tvRule.ScrollViewer.ScrollToVerticalOffset(1);
                    lastSearchText = curKeyword;
                }
            }
            while (true)
            {
                AMTreeNodeInfo node;
                if (startIndex == amTreeNodeInfoList.Count)
                {
                    Dialogs.Prompt("已经搜索到最后一个稽核方法，没有定位到\"" + curKeyword + "\"");
                    startIndex = 0;
                    break;
                }
                else
                {
                    node = amTreeNodeInfoList[startIndex];
                    if (node.TreeNodeData is RuleVerify&&
                        node.TreeNodeShowName.Contains(curKeyword))
                    {
                        Queue<AMTreeNodeInfo> parentQuere = TreeNodeCreaterFactory.getParentAMTreeNodeInfo(node);
                        selectedItem = node;
                        LocateItem(parentQuere, node);
                        // Moves past the match so the next call does not find the same node again.
                        startIndex++;
                        break;
                    }
                }
                startIndex++;
            }
        }

        /// <summary>
        /// Lists each root followed by all its descendants, depth first. Once built, the list is
        /// reused for every later search; nothing in this class resets dataList, so it reflects the
        /// tree that was bound when the first search ran.
        /// </summary>
        private IList<AMTreeNodeInfo> getAMTreeNodeInfoList()
        {
            if (dataList == null)
            {
                dataList = new List<AMTreeNodeInfo>();
                foreach (AMTreeNodeInfo item in controller.ViewModel.RuleVerifyAMTreeNodeInfoList.list)
                {
                    dataList.Add(item);
                    GetNodeList(item, dataList);
                }
            }
            return dataList;
        }

        /// <summary>
        /// Expands one ancestor per dispatcher pass, taking them in the order the queue yields
        /// them, so each level can create its child containers before the next level is expanded.
        /// When the queue is empty it starts tmrDown, which scrolls to the node.
        /// </summary>
        private void LocateItem(Queue<AMTreeNodeInfo> parentQuere, AMTreeNodeInfo selectedNode)
        {
            if (parentQuere.Count == 0)
            { 
                this.tvRule.Dispatcher.BeginInvoke(() =>
                    {
                        tmrDown.Start();
                    });
            }
            else
            {
                AMTreeNodeInfo treeNode = parentQuere.Dequeue();
                this.tvRule.Dispatcher.BeginInvoke(() =>
                    {
                        this.tvRule.SetSingleExpandState(treeNode, true , false); 
                        LocateItem(parentQuere, selectedNode);
                    });
            }
        }

        //遍历取出tree中的所有节点
        private void GetNodeList(AMTreeNodeInfo node, IList<AMTreeNodeInfo> nodeList)
        {
            // Appends descendants in pre-order. A node with a null ChildNodeList ends the
            // recursion.
            if (node.ChildNodeList != null)
            {
                foreach (AMTreeNodeInfo ruleTreeInfo in node.ChildNodeList.list)
                {
                    nodeList.Add(ruleTreeInfo);
                    GetNodeList(ruleTreeInfo, nodeList);
                }
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult before Close lets the caller's Closed handler tell OK from
            // Cancel.
            this.dialogWindow.DialogResult = true;
            this.dialogWindow.Close();
        }



        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.dialogWindow.DialogResult = false;
            this.dialogWindow.Close();
        }
        /// <summary>
        /// Waits two dispatcher passes, with a layout update in between, so the first root
        /// container exists before it is expanded.
        /// </summary>
        private void tvRule_Loaded(object sender, RoutedEventArgs e)
        {
            base.Dispatcher.BeginInvoke(() =>
            {
                this.tvRule.UpdateLayout(); 
                base.Dispatcher.BeginInvoke(() =>
                {
                    if (tvRule.HasItems)
                    { 
                        RadTreeViewItem item = tvRule.ItemContainerGenerator.ContainerFromIndex(0) as RadTreeViewItem;
                        item.IsExpanded = true;
                    }
                });
            });
        }

        #region 右键显示菜单
        private void tvRule_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the right-click as handled so it goes no further.
            e.Handled = true;
        }

        private void RuleRadMenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            this.pop.IsOpen = false;
            // The popup's Tag is expected to hold the node that was right-clicked, with a Rule as
            // its data.
            PrileVex.AM.Models.Rule.Rule rule = (this.pop.Tag as AMTreeNodeInfo).TreeNodeData as PrileVex.AM.Models.Rule.Rule;
            IRuleController controller = new RuleController(); 
            controller.SeeRule(rule.ruleId);
        }

        private void VerifyRadMenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            this.pop.IsOpen = false;
            // Same pattern as the rule menu item, but the node's data is read as a RuleVerify and
            // opened through VerifyController.
            RuleVerify ruleVerify = (this.pop.Tag as AMTreeNodeInfo).TreeNodeData as RuleVerify;
            IVerifyController controller = new VerifyController(); 
            controller.SeeRuleVerify(ruleVerify.verifyId);
        }
        #endregion

        private void tvRule_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AMTreeNodeInfo amTreeNodeInfo = this.tvRule.SelectedItem as AMTreeNodeInfo;
            this.setButtonState(amTreeNodeInfo);
            this.pop.IsOpen = false;
        }
        /// <summary>
        /// Enables the view button that matches the node type and collapses the other one. A
        /// catalog node or no selection disables both buttons but does not change their visibility.
        /// </summary>
        private void setButtonState(AMTreeNodeInfo amTreeNodeInfo)
        {
            if (amTreeNodeInfo == null)
            {
                btnSeeRule.IsEnabled = false;
                btnSeeVerify.IsEnabled = false;
            }
            else if (amTreeNodeInfo.TreeNodeData is PrileVex.AM.Models.Rule.Rule)
            {
                btnSeeRule.Visibility = Visibility.Visible;
                btnSeeRule.IsEnabled = true;
                btnSeeVerify.Visibility = Visibility.Collapsed;
            }
            else if (amTreeNodeInfo.TreeNodeData is RuleVerify)
            {
                btnSeeVerify.Visibility = Visibility.Visible;
                btnSeeVerify.IsEnabled = true;
                btnSeeRule.Visibility = Visibility.Collapsed;
            }
            else if (amTreeNodeInfo.TreeNodeData is PrileVex.AM.Models.Rule.RuleCatalog)
            {
                btnSeeRule.IsEnabled = false;
                btnSeeVerify.IsEnabled = false;
            }
        }

        /// <summary>
        /// Opens the selected tree node's rule for viewing and does nothing when no node is
        /// selected.
        /// </summary>
        private void btnSee_ClickRule(object sender, RoutedEventArgs e)
        {
            AMTreeNodeInfo ruleInfo = this.tvRule.SelectedItem as AMTreeNodeInfo;
            if (ruleInfo == null)
            {
                return;
            }
            PrileVex.AM.Models.Rule.Rule rule = ruleInfo.TreeNodeData as PrileVex.AM.Models.Rule.Rule;
            IRuleController controller = new RuleController(); 
            controller.SeeRule(rule.ruleId);
        }

        private void btnSee_ClickVerify(object sender, RoutedEventArgs e)
        {
            AMTreeNodeInfo ruleInfo = this.tvRule.SelectedItem as AMTreeNodeInfo;
            if (ruleInfo == null)
            {
                return;
            }
            RuleVerify ruleVerify = ruleInfo.TreeNodeData as RuleVerify;
            IVerifyController controller = new VerifyController(); 
            controller.SeeRuleVerify(ruleVerify.verifyId);

        }

        private void OnCellDoubleClick(object sender, Telerik.Windows.RadRoutedEventArgs args)
        {
            Telerik.Windows.Controls.GridView.GridViewCellBase cell = args.OriginalSource as Telerik.Windows.Controls.GridView.GridViewCellBase;
            // Header cells are ignored, so only a double-click on a data row opens the grid's
            // selected verify.
            if (cell.GetType() != typeof(Telerik.Windows.Controls.GridView.GridViewHeaderCell))
            {
                RuleVerify ruleVerify = this.gridVerify.SelectedItem as RuleVerify;
                IVerifyController controller = new VerifyController(); 
                controller.SeeRuleVerify(ruleVerify.verifyId);
            }
        } 

        /// <summary>
        /// Removes the verify only when it is present both in the dictionary keyed by verifyId and
        /// in the selected list, so the two collections change together.
        /// </summary>
        private void removeSelectedRuleVerify(RuleVerify ruleVerify)
        {
            if (this.controller.ViewModel.SelectVerifyDictionary.ContainsKey(ruleVerify.verifyId) &&
                this.controller.ViewModel.SelectedRuleVerify.list.Contains(ruleVerify))
            {
                this.controller.ViewModel.SelectVerifyDictionary.Remove(ruleVerify.verifyId);
                if (this.controller.ViewModel.SelectedRuleVerify.list.Count == 0)
                {
                    //必审项目至少有一个，清空后补一个null
                    this.controller.ViewModel.SelectedRuleVerify.list[0] = null;
                }
                else
                {
                    this.controller.ViewModel.SelectedRuleVerify.list.RemoveAt(this.controller.ViewModel.SelectedRuleVerify.list.IndexOf(ruleVerify));
                }
            }
        }

        private void addSelectedRuleVerify(RuleVerify ruleVerify)
        { 
            // The dictionary keyed by verifyId prevents the same verify from being added twice
            // when a parent and its child are both ticked.
            if (!this.controller.ViewModel.SelectVerifyDictionary.ContainsKey(ruleVerify.verifyId))
            {
                this.controller.ViewModel.SelectVerifyDictionary.Add(ruleVerify.verifyId, ruleVerify);
                this.controller.ViewModel.SelectedRuleVerify.list.Add(ruleVerify);
            }
        }
         
        /// <summary>
        /// Each tick asks the tree for the selected item's container. Once a container exists, the
        /// timer stops and the node is selected and focused. Until then the tree scrolls one
        /// viewport minus 30 at a time, for example from offset 0 with a 400 high viewport to 370.
        /// If the offset has not changed since the last tick, it jumps back to offset 1 and scans
        /// again.
        /// </summary>
        private void tmrDown_Tick(object sender, EventArgs e)
        { 
            // The timer also stops when isStop is set or the tree has no ScrollViewer yet.
            if (this.tvRule.ScrollViewer != null && !isStop)
            {
                var item = this.tvRule.ContainerFromItemRecursive(selectedItem); 
                if (item != null)
                {
                    tmrDown.Stop(); 
                    this.tvRule.SetSelectedState(selectedItem,true);
                    item.Focus();
                    // Stops the scanning until Locate_Click clears this flag.
                    isStop = true;
                }
                else
                {
                    if (verticalOffset == this.tvRule.ScrollViewer.VerticalOffset)
                    {
                        this.tvRule.ScrollViewer.ScrollToVerticalOffset(1);
                    }
                    else
                    {
                        verticalOffset = this.tvRule.ScrollViewer.VerticalOffset;
                        this.tvRule.ScrollViewer.ScrollToVerticalOffset(this.tvRule.ScrollViewer.VerticalOffset + this.tvRule.ScrollViewer.ViewportHeight - 30);
                    } 
                }
            }
            else
            {
                tmrDown.Stop();
            }
        }
         
        /// <summary>
        /// Handles a click on a node's selection image, whose parent StackPanel carries the node as
        /// DataContext. The work is posted to the dispatcher rather than run inside the click.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.tvRule.Dispatcher.BeginInvoke(() =>
            {
                AMTreeNodeInfo amTreeNodeInfo = ((sender as Image).Parent as StackPanel).DataContext as AMTreeNodeInfo;
                // 判断是否可以选择
                if (amTreeNodeInfo.SelectState == AMSelectStateType.UnSelectedAndDisableAndParentCanSelect ||
                amTreeNodeInfo.SelectState == AMSelectStateType.SelectedAndDisableAndParentCanSelect)
                {
                    return;
                }
                // 判断是选择还是反选
                bool smallState = true;
                // A node in SelectedAndEnable is being unticked; every other state that gets this
                // far is being ticked.
                if (amTreeNodeInfo.SelectState == AMSelectStateType.SelectedAndEnable)
                {
                    smallState = false;
                }
                // The factory updates the clicked node's state first and then its parents. The
                // loop below then syncs the controller's collections from the clicked node and its
                // whole subtree.
                TreeNodeCreaterFactory.selectedAMTreeNodeInfo(amTreeNodeInfo, smallState);
                TreeNodeCreaterFactory.seleteParentAMTreeNodeInfo(amTreeNodeInfo);
                IList<AMTreeNodeInfo> amTreeNodeInfoList = new List<AMTreeNodeInfo>();
                amTreeNodeInfoList.Add(amTreeNodeInfo);
                GetNodeList(amTreeNodeInfo, amTreeNodeInfoList);
                foreach (AMTreeNodeInfo am in amTreeNodeInfoList)
                {
                    // 如果是必审项目处理
                    if (!(am.TreeNodeData is RuleVerify))
                        continue;
                    // Disabled verifies inside the subtree keep their current membership.
                    if (am.SelectState == AMSelectStateType.UnSelectedAndDisableAndParentCanSelect ||
                        am.SelectState == AMSelectStateType.SelectedAndDisableAndParentCanSelect)
                        continue;
                    RuleVerify ruleVerify = am.TreeNodeData as RuleVerify;
                    // 添加选择的必审项目
                    if (smallState)
                        this.addSelectedRuleVerify(ruleVerify);
                    else
                        this.removeSelectedRuleVerify(ruleVerify);
                }
                // Rebinding is posted as a further dispatcher step so the grid refreshes after all
                // additions and removals.
                this.tvRule.Dispatcher.BeginInvoke(() =>
                {
                    GridVerifyBinding();
                }); 

            });
        }
        #endregion

        /// <summary>
        /// Keyboard and programmatic selection update the view buttons the same way a mouse click
        /// does.
        /// </summary>
        private void tvRule_Selected(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            AMTreeNodeInfo amTreeNodeInfo = this.tvRule.SelectedItem as AMTreeNodeInfo;
            this.setButtonState(amTreeNodeInfo);
        }
    }
}
