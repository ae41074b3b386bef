// Stands in for Telerik's RadTreeView.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadTreeView : TreeView
    {
        public RadTreeView()
        {
            this.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(this.OnItemSelected));
            this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this.OnItemExpanded));
        }

        /// <summary>
        /// Source is the selected RadTreeViewItem.
        /// </summary>
        public event EventHandler<RadRoutedEventArgs> Selected;

        /// <summary>
        /// Source is the expanded RadTreeViewItem.
        /// </summary>
        public event EventHandler<RadRoutedEventArgs> Expanded;

        /// <summary>
        /// Raised once for an item expanded while it has no children (IsLoadOnDemandEnabled);
        /// OriginalSource is the item, whose children the handler adds.
        /// </summary>
        public event EventHandler<RadRoutedEventArgs> LoadOnDemand;

        /// <summary>
        /// Raised when SelectedItem changes (removed: the old item, added: the new one).
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Items without children show an expander until they have been expanded once.
        /// </summary>
        public bool IsLoadOnDemandEnabled { get; set; }

        /// <summary>
        /// The selected data item, or the selected RadTreeViewItem when items are added by hand.
        /// Setting it selects the item whose container has been made.
        /// </summary>
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set
            {
                RadTreeViewItem container = value as RadTreeViewItem ?? this.ContainerFromItemRecursive(value);
                if (container != null)
                {
                    container.IsSelected = true;
                }
                else if (this.SelectedContainer != null)
                {
                    this.SelectedContainer.IsSelected = false;
                }
            }
        }

        public RadTreeViewItem SelectedContainer
        {
            get { return this.ContainerFromItemRecursive(base.SelectedItem); }
        }

        /// <summary>
        /// The ScrollViewer in the tree's template.
        /// </summary>
        public ScrollViewer ScrollViewer
        {
            get { return FindScrollViewer(this); }
        }

        /// <summary>
        /// The container of a data item at any depth, or null when it has not been made.
        /// </summary>
        public RadTreeViewItem ContainerFromItemRecursive(object item)
        {
            return item == null ? null : FindContainer(this, item);
        }

        public void ExpandAll()
        {
            foreach (RadTreeViewItem container in RadTreeViewItem.Containers(this))
            {
                container.ExpandSubtree();
            }
        }

        public void CollapseAll()
        {
            foreach (RadTreeViewItem container in RadTreeViewItem.Containers(this))
            {
                container.CollapseAll();
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTreeViewItem();
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            if (this.SelectionChanged != null)
            {
                object[] removed = e.OldValue == null ? new object[0] : new object[] { e.OldValue };
                object[] added = e.NewValue == null ? new object[0] : new object[] { e.NewValue };
                this.SelectionChanged(this, new SelectionChangedEventArgs(removed, added));
            }
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            RadTreeViewItem item = e.OriginalSource as RadTreeViewItem;
            if (item != null && this.Selected != null)
            {
                this.Selected(this, new RadRoutedEventArgs(TreeViewItem.SelectedEvent, item));
            }
        }

        private void OnItemExpanded(object sender, RoutedEventArgs e)
        {
            RadTreeViewItem item = e.OriginalSource as RadTreeViewItem;
            if (item == null)
            {
                return;
            }
            if (this.IsLoadOnDemandEnabled && !item.IsLoadedOnDemand)
            {
                item.IsLoadedOnDemand = true;
                if (!item.HasItems && this.LoadOnDemand != null)
                {
                    this.LoadOnDemand(this, new RadRoutedEventArgs(TreeViewItem.ExpandedEvent, item));
                }
                item.UpdateLoadOnDemandExpander();
            }
            if (this.Expanded != null)
            {
                this.Expanded(this, new RadRoutedEventArgs(TreeViewItem.ExpandedEvent, item));
            }
        }

        private static RadTreeViewItem FindContainer(ItemsControl parent, object item)
        {
            RadTreeViewItem container = parent.ItemContainerGenerator.ContainerFromItem(item) as RadTreeViewItem;
            if (container != null)
            {
                return container;
            }
            foreach (RadTreeViewItem child in RadTreeViewItem.Containers(parent))
            {
                container = FindContainer(child, item);
                if (container != null)
                {
                    return container;
                }
            }
            return null;
        }

        private static ScrollViewer FindScrollViewer(DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                ScrollViewer found = child as ScrollViewer ?? FindScrollViewer(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
