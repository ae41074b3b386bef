// Stands in for Telerik's RadTabControl: its selection change can be cancelled beforehand.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTabControl : TabControl
    {
        private bool isReverting;

        /// <summary>
        /// Raised before SelectionChanged when a tab is left (not for the first tab selected when
        /// the control loads); setting Handled keeps the previous tab selected.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> PreviewSelectionChanged;

        /// <summary>
        /// Raised for this control's own tab changes only (WPF's also bubbles up from nested
        /// lists and combo boxes).
        /// </summary>
        public new event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTabItem();
        }

        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!this.isReverting)
            {
                SelectionChangedEventArgs args = new SelectionChangedEventArgs(e.RemovedItems, e.AddedItems);
                if (this.PreviewSelectionChanged != null && e.RemovedItems.Count > 0)
                {
                    this.PreviewSelectionChanged(this, args);
                }
                if (args.Handled && e.RemovedItems.Count > 0)
                {
                    // 取消：选回原来的页
                    this.isReverting = true;
                    try
                    {
                        this.SelectedItem = e.RemovedItems[0];
                    }
                    finally
                    {
                        this.isReverting = false;
                    }
                    return;
                }
            }
            base.OnSelectionChanged(e);
            if (!this.isReverting && this.SelectionChanged != null)
            {
                this.SelectionChanged(this, new SelectionChangedEventArgs(e.RemovedItems, e.AddedItems));
            }
        }
    }
}
