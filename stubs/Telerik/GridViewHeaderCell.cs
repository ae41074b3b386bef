// Stands in for Telerik's GridViewHeaderCell: a column header cell.
namespace Telerik.Windows.Controls.GridView
{
    public class GridViewHeaderCell : GridViewCellBase
    {
    }
}
