// Stands in for Telerik's RadComboBox.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadComboBox : ComboBox
    {
        /// <summary>
        /// Raised for this box's own selection only (WPF's SelectionChanged also bubbles up from
        /// nested selectors).
        /// </summary>
        public new event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadComboBoxItem();
        }

        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, new SelectionChangedEventArgs(e.RemovedItems, e.AddedItems));
            }
        }
    }
}
