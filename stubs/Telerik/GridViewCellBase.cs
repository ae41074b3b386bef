// Stands in for Telerik's GridViewCellBase: the kind of grid cell a double click came from.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewCellBase : Control
    {
        /// <summary>
        /// Raised by RadGridView on a double click, from the clicked cell; handlers take
        /// EventHandler&lt;RadRoutedEventArgs&gt; (add them with AddHandler(..., true)).
        /// </summary>
        public static readonly RoutedEvent CellDoubleClickEvent = EventManager.RegisterRoutedEvent(
            "CellDoubleClick", RoutingStrategy.Bubble, typeof(EventHandler<RadRoutedEventArgs>), typeof(GridViewCellBase));
    }
}
