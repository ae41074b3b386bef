// Stands in for Telerik's SelectionChangeEventArgs (RadGridView.SelectionChanged).
using System.Windows;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Source is the grid whose selection changed.
    /// </summary>
    public class SelectionChangeEventArgs : RadRoutedEventArgs
    {
        public SelectionChangeEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
