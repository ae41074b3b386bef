// Stands in for Telerik's GridViewRow: a row of RadGridView.
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : DataGridRow
    {
        /// <summary>
        /// Telerik shows an expand button for child rows; this grid has no child rows.
        /// </summary>
        public bool IsExpandable { get; set; }
    }
}
