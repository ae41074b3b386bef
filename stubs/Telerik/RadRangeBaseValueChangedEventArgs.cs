// Stands in for Telerik's RadRangeBaseValueChangedEventArgs (RadNumericUpDown.ValueChanged).
using System.Windows;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Holds only the routed event and its source, with no old or new value.
    /// </summary>
    public class RadRangeBaseValueChangedEventArgs : RadRoutedEventArgs
    {
        public RadRangeBaseValueChangedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
