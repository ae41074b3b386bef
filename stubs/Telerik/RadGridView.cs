// Stands in for Telerik's RadGridView.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A DataGrid whose rows are GridViewRow. A double click on a cell or a column header raises
    /// GridViewCellBase.CellDoubleClickEvent from that cell, with OriginalSource a GridViewCell or
    /// a GridViewHeaderCell.
    /// </summary>
    public class RadGridView : DataGrid
    {
        /// <summary>
        /// Raised for this grid's own selection only; Source is the grid.
        /// </summary>
        public new event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        /// <summary>
        /// Raised as each row is prepared for its item (the row's DataContext is the item).
        /// </summary>
        public event EventHandler<RowLoadedEventArgs> RowLoaded;

        /// <summary>
        /// Raised when ItemsSource is set and on Rebind.
        /// </summary>
        public event EventHandler DataLoaded;

        /// <summary>
        /// Telerik's grouping panel; this grid has none.
        /// </summary>
        public bool ShowGroupPanel { get; set; }

        /// <summary>
        /// Shows or hides the row headers.
        /// </summary>
        public Visibility RowIndicatorVisibility
        {
            get { return (this.HeadersVisibility & DataGridHeadersVisibility.Row) != 0 ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                this.HeadersVisibility = value == Visibility.Visible
                    ? this.HeadersVisibility | DataGridHeadersVisibility.Row
                    : this.HeadersVisibility & ~DataGridHeadersVisibility.Row;
            }
        }

        /// <summary>
        /// Reads the items again from ItemsSource (also the changed values of the same items).
        /// </summary>
        public void Rebind()
        {
            this.Items.Refresh();
            this.OnDataLoaded();
        }

        public void SetIsSelected(object item, bool isSelected)
        {
            if (isSelected && this.SelectionMode == DataGridSelectionMode.Single)
            {
                this.SelectedItem = item;
            }
            else if (isSelected && !this.SelectedItems.Contains(item))
            {
                this.SelectedItems.Add(item);
            }
            else if (!isSelected)
            {
                this.SelectedItems.Remove(item);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }

        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            if (this.RowLoaded != null)
            {
                this.RowLoaded(this, new RowLoadedEventArgs(e.Row as GridViewRow));
            }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            this.OnDataLoaded();
        }

        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, new SelectionChangeEventArgs(e.RoutedEvent, this));
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // 找到被双击的单元格或列头（嵌套表格里的不算）
            UIElement cellElement = null;
            DependencyObject element = e.OriginalSource as DependencyObject;
            while (element != null && !(element is DataGrid))
            {
                if (cellElement == null && (element is DataGridCell || element is DataGridColumnHeader))
                {
                    cellElement = (UIElement)element;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            if (element == this && cellElement != null)
            {
                GridViewCellBase cell = cellElement is DataGridCell ? (GridViewCellBase)new GridViewCell() : new GridViewHeaderCell();
                cell.DataContext = cellElement is DataGridCell ? ((DataGridCell)cellElement).DataContext : null;
                cellElement.RaiseEvent(new RadRoutedEventArgs(GridViewCellBase.CellDoubleClickEvent, cell));
            }
        }

        private void OnDataLoaded()
        {
            if (this.DataLoaded != null)
            {
                this.DataLoaded(this, EventArgs.Empty);
            }
        }
    }
}
