// Stands in for Telerik's RadTreeViewItem.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// The data item shown by this container (the container itself when added by hand).
        /// </summary>
        public object Item
        {
            get
            {
                ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(this);
                object item = owner == null ? this : owner.ItemContainerGenerator.ItemFromContainer(this);
                return item == DependencyProperty.UnsetValue ? this : item;
            }
        }

        /// <summary>
        /// The parent item; null for a top-level item.
        /// </summary>
        public RadTreeViewItem ParentItem
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) as RadTreeViewItem; }
        }

        /// <summary>
        /// The next item as shown: the first child when expanded, else the next sibling, else the
        /// next sibling of the nearest parent that has one.
        /// </summary>
        public RadTreeViewItem NextItem
        {
            get
            {
                if (this.IsExpanded && this.HasItems)
                {
                    if (this.ItemContainerGenerator.ContainerFromIndex(0) == null)
                    {
                        // 子项容器在布局时才生成
                        this.UpdateLayout();
                    }
                    RadTreeViewItem child = this.ItemContainerGenerator.ContainerFromIndex(0) as RadTreeViewItem;
                    if (child != null)
                    {
                        return child;
                    }
                }
                RadTreeViewItem item = this;
                while (item != null)
                {
                    ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(item);
                    if (owner == null)
                    {
                        return null;
                    }
                    int index = owner.ItemContainerGenerator.IndexFromContainer(item);
                    RadTreeViewItem next = owner.ItemContainerGenerator.ContainerFromIndex(index + 1) as RadTreeViewItem;
                    if (next != null)
                    {
                        return next;
                    }
                    item = owner as RadTreeViewItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Expands the parents and scrolls the item into view.
        /// </summary>
        public void EnsureVisible()
        {
            for (RadTreeViewItem parent = this.ParentItem; parent != null; parent = parent.ParentItem)
            {
                parent.IsExpanded = true;
            }
            this.UpdateLayout();
            this.BringIntoView();
        }

        public void ExpandAll()
        {
            this.ExpandSubtree();
        }

        // Set once the tree has raised LoadOnDemand for this item.
        internal bool IsLoadedOnDemand { get; set; }

        internal void CollapseAll()
        {
            foreach (RadTreeViewItem child in Containers(this))
            {
                child.CollapseAll();
            }
            this.IsExpanded = false;
        }

        // 已生成的子项容器
        internal static IEnumerable<RadTreeViewItem> Containers(ItemsControl parent)
        {
            for (int i = 0; i < parent.Items.Count; i++)
            {
                RadTreeViewItem container = parent.ItemContainerGenerator.ContainerFromIndex(i) as RadTreeViewItem;
                if (container != null)
                {
                    yield return container;
                }
            }
        }

        // Shows the expander of a childless item that can still load on demand.
        internal void UpdateLoadOnDemandExpander()
        {
            UIElement expander = this.GetTemplateChild("Expander") as UIElement;
            if (expander == null)
            {
                return;
            }
            RadTreeView tree = this.ParentTreeView();
            if (tree != null && tree.IsLoadOnDemandEnabled && !this.IsLoadedOnDemand && !this.HasItems)
            {
                expander.Visibility = Visibility.Visible;
            }
            else
            {
                expander.ClearValue(VisibilityProperty);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.UpdateLoadOnDemandExpander();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTreeViewItem();
        }

        private RadTreeView ParentTreeView()
        {
            ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(this);
            while (owner is RadTreeViewItem)
            {
                owner = ItemsControl.ItemsControlFromItemContainer(owner);
            }
            return owner as RadTreeView;
        }
    }
}
