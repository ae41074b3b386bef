// Stands in for Telerik's RadComboBoxItem.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadComboBoxItem : ComboBoxItem
    {
    }
}
