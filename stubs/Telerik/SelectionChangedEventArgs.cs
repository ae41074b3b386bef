// Stands in for Telerik's SelectionChangedEventArgs (RadComboBox, RadTabControl, RadTreeView).
using System.Collections;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// RemovedItems, AddedItems and Handled come from WPF's SelectionChangedEventArgs; Handled set
    /// in RadTabControl.PreviewSelectionChanged cancels the change.
    /// </summary>
    public class SelectionChangedEventArgs : System.Windows.Controls.SelectionChangedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
            : base(Selector.SelectionChangedEvent, removedItems, addedItems)
        {
        }
    }
}
