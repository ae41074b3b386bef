/*
 * Shows a modal picker for a second-level data center and hands the chosen DataCenter back through
 * the parent RadWindow. ShowDialog stores the controller, opens the dialog and queues the first
 * grid load on the dispatcher. Find filters by name into a reused list or restores the full
 * view-model list. Both OK and a double-click on a data cell put the selection into the window's
 * Tag, set DialogResult and close. The window_Closed handler passed to ShowDialog can then read
 * these values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.External;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Rule.Controller.Interface;

namespace PrileVex.AM.Rule.View
{
    public partial class RefSecondDataCenterView : UserControl, Interface.IRefSecondDataCenterView
    {
        private IRuleController ruleControlle;
        private IBusinessDataSetObject<DataCenter> filteredDataCenterList;

        public RefSecondDataCenterView()
        {
            InitializeComponent();
            // Passing true means double-clicks reach this handler even when the grid has already
            // marked the event as handled.
            this.gridSecondDataCenter.AddHandler(GridViewCellBase.CellDoubleClickEvent, new EventHandler<RadRoutedEventArgs>(this.OnCellDoubleClick), true);
        }


        #region IRefSecondDataCenterView 成员

        public void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController)
        {
            // Find and OK use this controller, so ShowDialog must run before the user can act; the
            // filter list is recreated on each call.
            this.ruleControlle = ruleController;
            this.filteredDataCenterList = new BusinessDataSetObject<DataCenter>();
            Dialogs.ShowModelDialog(this, "引用二级数据中心稽核规则", window_Closed, null, new Size(600, 480));

            // Queued on the dispatcher, so the grid is filled only after the dialog has been
            // opened.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                this.gridSecondDataCenter.ItemsSource = this.ruleControlle.GetDataCenterList(false).list;
            }));
        }

        #endregion
                
        private void OnCellDoubleClick(object sender, RadRoutedEventArgs args)
        {
            var sr = args.OriginalSource as GridViewCellBase;
            // Header cells are skipped, so double-clicking a column header does not confirm a
            // selection.
            if (sr.GetType() != typeof(GridViewHeaderCell))
            {
                OK_Click(null, null);
            }
        }

        #region 按钮操作

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (this.gridSecondDataCenter.SelectedItem == null)
            {
                Dialogs.Prompt("请选择一个二级数据中心。");
                return;
            }

            (this.Parent as RadWindow).Tag = this.gridSecondDataCenter.SelectedItem as DataCenter;
            (this.Parent as RadWindow).DialogResult = true;
            (this.Parent as RadWindow).Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as RadWindow).DialogResult = false;
            (this.Parent as RadWindow).Close();
        }

        #endregion

        private void Find_Click(object sender, RoutedEventArgs e)
        {
            // A blank keyword shows the view model's DataCenterList again, not the list loaded
            // when the dialog opened.
            if (string.IsNullOrEmpty(this.txtKeyName.Text.Trim()))
            {
                this.gridSecondDataCenter.ItemsSource = this.ruleControlle.ViewModel.DataCenterList.list;
                this.gridSecondDataCenter.Rebind();
                return;
            }

            var keyWords = this.txtKeyName.Text.Trim();
            // The same filter list is cleared and refilled on each search, and Rebind then
            // refreshes the grid.
            this.filteredDataCenterList.list.Clear();
            foreach (var item in this.ruleControlle.ViewModel.DataCenterList.list)
            {
                // Contains is an ordinal, case-sensitive substring match on the data center name.
                if (item.dataCenterName.Contains(keyWords))
                {
                    this.filteredDataCenterList.list.Add(item);
                }
            }

            this.gridSecondDataCenter.ItemsSource = this.filteredDataCenterList.list;
            this.gridSecondDataCenter.Rebind();
        }

        private void TxtKeyName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same search as the Find button.
            if (e.Key == Key.Enter)
            {
                Find_Click(null, null);
            }
        }
    }
}
