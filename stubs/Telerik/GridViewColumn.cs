// Stands in for Telerik's GridViewColumn: a column whose cells come from CellTemplate.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class GridViewColumn : DataGridTemplateColumn
    {
    }
}
