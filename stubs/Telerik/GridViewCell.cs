// Stands in for Telerik's GridViewCell: a data cell.
namespace Telerik.Windows.Controls.GridView
{
    public class GridViewCell : GridViewCellBase
    {
    }
}
