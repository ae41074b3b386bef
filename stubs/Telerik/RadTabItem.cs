// Stands in for Telerik's RadTabItem.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTabItem : TabItem
    {
    }
}
