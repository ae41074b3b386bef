/*
 * Lets the user browse a tree of catalogs and query conditions, open an editor to add, change or
 * inspect a condition, delete one, and confirm a choice that the caller reads from
 * SelectedQueryExp. Each constructor subscribes ReLoadData to the portal's view-action event and
 * fills the tree either across all catalogs or for one catalog type. curCatalogType remembers
 * which, so a refresh rebuilds the same way. Button state follows the selected node's Tag: nothing
 * for an untagged node, Add for an AMCatalog, and update, delete and submit for a condition.
 * Handlers pass the current condition, operation and parent node to the editor through the
 * controller's ViewModel.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.Common;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.Helper;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.Portal.Interfaces.ViewAction;
using PrileVex.Portal.Interfaces.ViewAction.ActionStatus;
using PrileVex.Portal.Services.AppServices;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Common.Context;

namespace PrileVex.AM.Rule.View
{
    /// <summary>
    /// 凭证查询
    /// </summary>
    public partial class QueryExpView : UserControl
    {
        /// <summary>
        /// Created in every constructor; its ViewModel holds the lists behind the tree and the
        /// CurQueryExp, CurrentOperator and PItem state shared by the handlers and the edit dialog.
        /// </summary>
        private readonly IQueryExpController controller;
        /// <summary>
        /// Set only by the submit and cancel handlers, just before the window closes.
        /// </summary>
        private QueryExp selectedQueryExp = null;
        /// <summary>
        /// Null for the first two constructors. When set, it selects the catalog-filtered InitView
        /// on refresh, the root caption, and the handler given to the catalog dialog.
        /// </summary>
        private CatalogType? curCatalogType; //当前查询类型

        /// <summary>
        /// 是否查看模式
        /// </summary>
        public bool isSee { get; set; }

        public QueryExpView()
        {
            this.controller = new QueryExpController();
            InitializeComponent();
            //注册刷新数据事件
            ViewActionInfrastructure e = AppServices.Instance.EventAggregator.GetEvent<ViewActionInfrastructure>();
            // The last false holds this handler weakly, so the subscription does not keep a closed
            // view alive.
            e.Subscribe(new Action<PrileVex.Portal.Interfaces.ViewAction.ActionStatus.Status>(this.ReLoadData), ThreadOption.PublisherThread, false, null);
            this.InitView();
        }

        /// <summary>
        /// isSee must be assigned before InitView, which reads it to hide the editing buttons.
        /// </summary>
        public QueryExpView(Boolean isSee)
        { 
            this.isSee=isSee;
            this.controller = new QueryExpController();
            InitializeComponent();
            //注册刷新数据事件
            ViewActionInfrastructure e = AppServices.Instance.EventAggregator.GetEvent<ViewActionInfrastructure>();
            e.Subscribe(new Action<PrileVex.Portal.Interfaces.ViewAction.ActionStatus.Status>(this.ReLoadData), ThreadOption.PublisherThread, false, null);
            this.InitView();
        }

        public QueryExpView(CatalogType catalogType)
        {
            this.controller = new QueryExpController();
            InitializeComponent();
            //注册刷新数据事件
            ViewActionInfrastructure e = AppServices.Instance.EventAggregator.GetEvent<ViewActionInfrastructure>();
            e.Subscribe(new Action<PrileVex.Portal.Interfaces.ViewAction.ActionStatus.Status>(this.ReLoadData), ThreadOption.PublisherThread, false, null);

            // This constructor never sets isSee, and InitView(catalogType) ignores it, so editing
            // buttons stay visible here.
            this.curCatalogType = catalogType;

            this.InitView(catalogType);
        }

        /// <summary>
        /// Inits the view.
        /// </summary>
        public void InitView()
        {
            // Loads every catalog and condition, without filtering by type, into the ViewModel
            // lists that the tree builder reads; the tree is cleared first so each call rebuilds
            // it from the fresh lists.
            this.controller.GetQueryExpCatalogList();
            this.controller.GetQueryExpListWithoutQueryExp();
            this.catalogTree.Items.Clear();

            QueryExpTreeBuilder.BuilderTreeRootItem(this.catalogTree,
                this.controller.ViewModel.QueryExpCatalogList.list,
                this.controller.ViewModel.QueryExpList.list, "凭证查询");

            // In view-only mode the add, delete, submit and catalog buttons are hidden and the
            // update button is relabelled for viewing.
            if (isSee)
            {
                this.btnAdd.Visibility = System.Windows.Visibility.Collapsed;
                this.btnDel.Visibility = System.Windows.Visibility.Collapsed;
                this.btnSubmit.Visibility = System.Windows.Visibility.Collapsed;
                this.btnCatalogSet.Visibility = System.Windows.Visibility.Collapsed;
                this.btnUpt.Content = "查看";
               
            }
            
            
            // Every button starts disabled; only the selection handler and SetBtnStateOfItem
            // enable them once a node is chosen.
            this.btnUpt.IsEnabled = false;
            this.btnAdd.IsEnabled = false;
            this.btnDel.IsEnabled = false;
            this.btnSubmit.IsEnabled = false;
        }

        /// <summary>
        /// 定位
        /// </summary>
        /// <param name="aQueryExpId"></param>
        public void PointoItem(String aQueryExpId)
        {
            QueryExpTreeBuilder.PointoItem(aQueryExpId, catalogTree);
        }

        /// <summary>
        /// Inits the view.
        /// </summary>
        /// <param name="catalogType">Type of the catalog.</param>
        private void InitView(CatalogType catalogType)
        {
            // Same rebuild as InitView() but limited to one catalog type, with the root caption
            // from GetWinTitle.
            this.controller.GetQueryExpCatalogList(catalogType);
            this.controller.GetQueryExpList(catalogType);
            this.catalogTree.Items.Clear();

            string winTitle = GetWinTitle();
            QueryExpTreeBuilder.BuilderTreeRootItem(this.catalogTree,
                        this.controller.ViewModel.QueryExpCatalogList.list,
                        this.controller.ViewModel.QueryExpList.list, winTitle);

            this.btnAdd.IsEnabled = false;
            this.btnUpt.IsEnabled = false;
            this.btnDel.IsEnabled = false;
            this.btnSubmit.IsEnabled = false;
        }

        /// <summary>
        /// Res the load data.
        /// </summary>
        /// <param name="status">The status.</param>
        private void ReLoadData(Status status)
        {
            // Init is ignored; Refresh rebuilds with the InitView overload matching how the view
            // was built, so a catalog-typed view stays filtered.
            switch (status)
            {
                case Status.Init:
                    break;
                case Status.Refresh:
                    if (this.curCatalogType.HasValue)
                    {
                        this.InitView(this.curCatalogType.Value);
                    }
                    else
                    {
                        this.InitView();
                    }
                    break;
            }
        }


        /// <summary>
        /// 返回选中的凭证查询条件
        /// </summary>
        public QueryExp SelectedQueryExp
        {
            get { return selectedQueryExp; }
        }

        #region UI事件
        /// <summary>
        /// Handles the SelectionChanged event of the catalogTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void CatalogTree_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A cleared selection leaves the buttons as they were.
            if (this.catalogTree.SelectedItem != null)
            {
                RadTreeViewItem item = this.catalogTree.SelectedItem as RadTreeViewItem;
                if (null == item.Tag)
                {
                    this.btnAdd.IsEnabled = false;
                    this.btnUpt.IsEnabled = false;
                    this.btnDel.IsEnabled = false;
                    this.btnSubmit.IsEnabled = false;
                }
                else if (item.Tag is AMCatalog)
                {
                    AMCatalog catalog = item.Tag as AMCatalog;
                    // Add is offered only for a catalog that IsBuildByOwn accepts and that is
                    // either empty or whose first child carries a QueryExp; only that first child
                    // is inspected.
                    if (IsBuildByOwn(catalog) && (item.Items.Count == 0 || ((item.Items[0] as RadTreeViewItem).Tag as QueryExp != null))) 
                    {
                        btnAdd.IsEnabled = true;
                    }
                    else
                    {
                        btnAdd.IsEnabled = false;
                    }                    
                    this.btnUpt.IsEnabled = false;
                    this.btnDel.IsEnabled = false;
                    this.btnSubmit.IsEnabled = false;
                }
                else
                {
                    SetBtnStateOfItem(item);
                }
            }
        }

        /// <summary>
        /// Handles a node whose Tag is neither null nor an AMCatalog, and records that Tag as
        /// CurQueryExp before the checks below read it.
        /// </summary>
        private void SetBtnStateOfItem(RadTreeViewItem item)
        {
            this.btnAdd.IsEnabled = false;

            //设置当前凭证查询
            this.controller.ViewModel.CurQueryExp = item.Tag as QueryExp;

            // Read-only when in view-only mode, when an expression references the condition (a
            // service call), when IsAlreadyDownQueryExp is true, or when IsSelfBuild is true. The
            // || order skips the service call when isSee is set. BtnUpt_Click applies the same
            // test, so the label shown here matches the dialog it opens.
            if (isSee || checkQueryExpRef() || controller.IsAlreadyDownQueryExp() || IsSelfBuild(controller.ViewModel.CurQueryExp))
            {
                this.btnUpt.IsEnabled = true;
                this.btnDel.IsEnabled = false;
                this.btnUpt.Content = "查看";
                this.btnSubmit.IsEnabled = true;
            }
            else
            {
                // Both branches enable update and submit; only delete and the update label differ.
                this.btnAdd.IsEnabled = false;
                this.btnUpt.IsEnabled = true;
                this.btnUpt.Content = "修改";
                this.btnDel.IsEnabled = true;
                this.btnSubmit.IsEnabled = true;
            }
            
        }

        /// <summary>
        /// Handles the Click event of the btnCatalogSet control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCatalogSet_Click(object sender, RoutedEventArgs e)
        {
            //打开分类维护页面
            AMCatalogMgrView catalogMgrView = new AMCatalogMgrView();
            // The refresh runs when the catalog dialog reports back; the subject type gets
            // KMHZCatalogHandler and any other value, including null, gets PZCatalogHandler.
            catalogMgrView.ShowDialog((sender1,ex)=>{
                //刷新视图
                this.ReLoadData(Status.Refresh);
            }, this.curCatalogType == CatalogType.QueryExpSubject ? (ICatalogHandler)new KMHZCatalogHandler() : new PZCatalogHandler()); 
        }

        /// <summary>
        /// Handles the Click event of the btnAdd control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Add is enabled only while an AMCatalog node is selected, so the cast below finds a
            // catalog. The new condition takes that catalog's id and the current unit code.
            // Setting New makes GetParentItem return the catalog node itself.
            controller.ViewModel.CurrentOperator = OperatorType.New;

            controller.ViewModel.CurQueryExp = new QueryExp();
            string catalogId = ((catalogTree.SelectedItem as RadTreeViewItem).Tag as AMCatalog).catalogId;
            controller.ViewModel.CurQueryExp.catalogId = catalogId;
            controller.ViewModel.CurQueryExp.xtdwId = AppServices.Instance.SystemContext.GetUnitCode() ;

            AddOrUpdateQueryExp(catalogId);
        }

        private void BtnUpt_Click(object sender, RoutedEventArgs e)
        {
            // Set first because GetParentItem, called by either dialog method, picks the parent
            // node from CurrentOperator.
            controller.ViewModel.CurrentOperator = OperatorType.Update;
            RadTreeViewItem curSelectedItem = catalogTree.SelectedItem as RadTreeViewItem;
            // The check follows the as-cast, which just yields null when nothing is selected.
            if (catalogTree.SelectedItem == null)
            {
                Dialogs.Prompt("请选择凭证查询条件。");
                return;
            }
            //设置当前的凭证查询
            controller.ViewModel.CurQueryExp = (curSelectedItem).Tag as QueryExp;
            controller.GetExpByQueryExp(controller.ViewModel.CurQueryExp);
            string catalogId = controller.ViewModel.CurQueryExp.catalogId;

            if (isSee || checkQueryExpRef() || controller.IsAlreadyDownQueryExp() || IsSelfBuild(controller.ViewModel.CurQueryExp))
            {
                //凭证查询被引用，则进入查看模式
                ViewQueryExp(catalogId); 
            }
            else
            {
                AddOrUpdateQueryExp(catalogId);
            }
        }

        /// <summary>
        /// 当前凭证查询是否被规则表达式引用
        /// </summary>
        /// <returns></returns>
        private Boolean checkQueryExpRef()
        {
            // Asks the rule service for expressions tied to CurQueryExp; a null result or an empty
            // list counts as unreferenced.
            RuleService proxy = new RuleService();
            IBusinessDataSetObject<Expression> objList = new BusinessDataSetObject<Expression>();
            objList = proxy.GetExpressionListByQueryExp(controller.ViewModel.CurQueryExp);//查询关联该凭证查询条件的规则表达式
            if (objList != null && objList.list.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 查看凭证查询条件；比如已经下发的凭证查询条件
        /// </summary>
        /// <param name="catalogId"></param>
        private void ViewQueryExp(string catalogId)
        {
            // With CurrentOperator Update this is the condition's parent catalog node, which the
            // callback below refreshes and reselects.
            this.controller.ViewModel.PItem = GetParentItem();

            //打开凭证查询编辑页面
            QueryExpEditView queryExpEditView = new QueryExpEditView(this.controller);

            #region 不可修改模式
            // Inputs and the operator and submit buttons are disabled, so the editor only displays
            // the condition.
            queryExpEditView.queryExpName.IsEnabled = false;
            queryExpEditView.beginTime.IsEnabled = false;
            queryExpEditView.endTime.IsEnabled = false;
            queryExpEditView.isAuditConfirm.IsEnabled = false;  
            queryExpEditView.zyContent.IsEnabled = false;
            queryExpEditView.zyOperator.IsEnabled = false;
            queryExpEditView.jdDire.IsEnabled = false;
            queryExpEditView.kmContent.IsEnabled = false;
            queryExpEditView.kmOperator.IsEnabled = false;
            queryExpEditView.gldxContent.IsEnabled = false;
            queryExpEditView.gldxOperator.IsEnabled = false;
            queryExpEditView.jeContent.IsEnabled = false;
            queryExpEditView.jeOperator.IsEnabled = false;
            queryExpEditView.btnRight.IsEnabled = false;
            queryExpEditView.btnLeft.IsEnabled = false;
            queryExpEditView.btnOr.IsEnabled = false;
            queryExpEditView.btnIns.IsEnabled = false;
            queryExpEditView.btnAnd.IsEnabled = false;
            queryExpEditView.btnSubmit.IsEnabled = false;
            #endregion

            Dialogs.ShowModelDialog(queryExpEditView, "查看凭证查询条件", (sender1, ex) =>
            {
                // GetValueOrDefault already gives false for a null result, so this holds only when
                // DialogResult is true; the parent's children are then reloaded.
                if (ex.DialogResult.GetValueOrDefault() && ex.DialogResult.HasValue)
                {//用户成功录入子节点，则刷新其子节点
                    controller.ViewModel.PItem.Items.Clear();

                    QueryExpTreeBuilder.AddChildItems(controller.ViewModel.PItem,
                        this.controller.GetQueryExpListByCatalogIdWithoutQueryExp(catalogId).list);
                }
                // Runs on every close: selecting the parent moves the selection back to the
                // catalog, so the selection handler re-evaluates the buttons for it.
                controller.ViewModel.PItem.IsExpanded = true;
                catalogTree.SelectedItem = controller.ViewModel.PItem;
            });
        }

        /// <summary>
        /// Adds the or update query exp.
        /// </summary>
        /// <param name="catalogId">The catalog id.</param>
        private void AddOrUpdateQueryExp(string catalogId)
        {
            //打开凭证查询编辑页面
            controller.ViewModel.PItem = GetParentItem();
            // Unlike ViewQueryExp the editor stays editable here, and isSee is passed through to
            // it.
            QueryExpEditView queryExpEditView = new QueryExpEditView(this.controller,isSee);
            Dialogs.ShowModelDialog(queryExpEditView, "凭证查询条件", (sender1, ex) =>
            {
                if (ex.DialogResult.GetValueOrDefault() && ex.DialogResult.HasValue)
                {//用户成功录入子节点，则刷新其子节点
                    controller.ViewModel.PItem.Items.Clear();

                    QueryExpTreeBuilder.AddChildItems(controller.ViewModel.PItem,
                        this.controller.GetQueryExpListByCatalogIdWithoutQueryExp(catalogId).list);
                }
                controller.ViewModel.PItem.IsExpanded = true;
                this.catalogTree.SelectedItem = this.controller.ViewModel.PItem;
            });
        }

        /// <summary>
        /// Handles the Click event of the btnDel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            RadTreeViewItem curSelectedItem = this.catalogTree.SelectedItem as RadTreeViewItem;
            if (this.catalogTree.SelectedItem == null)
            {
                Dialogs.Prompt("请选择凭证查询分类。");
                return;
            }
            // Captured before deleting because the refreshed list is put back under this node.
            RadTreeViewItem parenItem = curSelectedItem.ParentItem;

            if (null == (curSelectedItem).Tag as QueryExp)
            {
                Dialogs.Prompt("请选择凭证查询条件。");
                return;
            }

            //设置当前的凭证查询
            this.controller.ViewModel.CurQueryExp = (curSelectedItem).Tag as QueryExp;
            // A false result is reported as the condition being referenced by a rule expression.
            // On success the parent is refilled with GetQueryExpListByCatalogId, using the catalog
            // id still held in CurQueryExp.
            bool deleteResult = this.controller.DeleteQueryExp();
            if (deleteResult)
            {
                Dialogs.Prompt("删除查证条件成功!");
                //父节点刷新
                parenItem.Items.Clear();
                string catalogId = this.controller.ViewModel.CurQueryExp.catalogId;

                QueryExpTreeBuilder.AddChildItems(parenItem, this.controller.GetQueryExpListByCatalogId(catalogId).list);

                parenItem.IsExpanded = true;
                catalogTree.SelectedItem = parenItem;
              
            }
            else
            {
                Dialogs.Prompt("删除查证条件失败：该凭证查询条件被规则表达式引用!");
            }
        }

        /// <summary>
        /// Gets the parent item.
        /// </summary>
        /// <returns></returns>
        private RadTreeViewItem GetParentItem()
        {
            // New returns the selected node because Add starts from a catalog; Update and any
            // other value return the selected node's parent, the catalog of the chosen condition.
            RadTreeViewItem curSelectedItem = this.catalogTree.SelectedItem as RadTreeViewItem;

            switch (controller.ViewModel.CurrentOperator)
            {
                case OperatorType.New:
                    return curSelectedItem;
                default:
                    return curSelectedItem.ParentItem;
            }
        }


        /// <summary>
        /// 确认：选择查询条件
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            RadTreeViewItem curSelectedItem = this.catalogTree.SelectedItem as RadTreeViewItem;

            // Submit is enabled only through SetBtnStateOfItem, so the selected Tag is the
            // condition the caller then reads via SelectedQueryExp.
            selectedQueryExp = (curSelectedItem).Tag as QueryExp;

            this.Close(true);
        }

        /// <summary>
        /// 取消：选择查询条件
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the field lets the caller tell a cancel from a confirmed choice.
            selectedQueryExp = null;
            this.Close(false);
        }


        /// <summary>
        /// Closes the specified dialog result.
        /// </summary>
        /// <param name="dialogResult">if set to <c>true</c> [dialog result].</param>
        private void Close(bool dialogResult)
        {
            // The result is used directly, so the view must sit inside a RadWindow; the flag
            // becomes that window's DialogResult.
            RadWindow rw = RadWindow.GetParentRadWindow(this);         
            rw.DialogResult = dialogResult;
            rw.Close();
        }
        #endregion

        /// <summary>
        /// Gets the promt info.
        /// </summary>
        /// <returns></returns>
        private string GetPromtInfo()
        {
            // Caption for the current catalog type, or an empty string when curCatalogType is null
            // or another type.
            string result = string.Empty;
            switch (this.curCatalogType)
            {
                case CatalogType.QueryExpQuery:
                    result = "凭证查询条件";
                    break;
                case CatalogType.QueryExpSubject:
                    result = "科目汇总查询条件";
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gets the win title.
        /// </summary>
        /// <returns></returns>
        private string GetWinTitle()
        {
            // Root caption for the catalog-typed view; a null or other type gives an empty string.
            string result = string.Empty;
            switch (this.curCatalogType)
            {
                case CatalogType.QueryExpQuery:
                    result = "凭证查询";
                    break;
                case CatalogType.QueryExpSubject:
                    result = "科目汇总查询";
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// 判定凭证查询是否为最初单位的数据本身创建的
        /// </summary>
        /// <returns></returns>
        private Boolean IsSelfBuild(QueryExp queryExp)
        {
            // True when the current unit is not "MAIN" and differs from the condition's xtdwId;
            // the MAIN unit always gets false. A true result puts the condition in read-only mode
            // in SetBtnStateOfItem and BtnUpt_Click.
            string currUnitCode = AppServices.Instance.SystemContext.GetUnitCode();
            if (!"MAIN".Equals(currUnitCode) && !currUnitCode.Equals(queryExp.xtdwId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判定凭证查询是否为最初单位的数据本身创建的或者是主单位的配置项
        /// </summary>
        /// <returns></returns>
        private Boolean IsBuildByOwn(AMCatalog catalog)
        {
            // Starts true and can be cleared only outside the first data center. There the MAIN
            // unit needs CompId to equal the catalog's dcCode, and any other unit needs its code
            // to equal the catalog's xtdwId. A false result keeps Add disabled for that catalog.
            bool selfBuil = true;
            //判定账套顺序
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                string currUnitCode = AppServices.Instance.SystemContext.GetUnitCode();
                if ("MAIN".Equals(currUnitCode))
                {//当前单位为主单位
                    if (!SystemContextProxy.Instance.CompId.Equals(catalog.dcCode))
                    {//非低版本账套创建的数据
                        selfBuil = false;
                    }
                }

                else //当前单位在别的账套
                {
                    if (!currUnitCode.Equals(catalog.xtdwId)) //目录非原本创建
                    {
                        selfBuil = false;
                    }
                }
            }
            return selfBuil;
        }

    }
}
