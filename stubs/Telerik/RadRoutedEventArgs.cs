// Stands in for Telerik's RadRoutedEventArgs: the routed-event data of the Telerik controls.
using System.Windows;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
