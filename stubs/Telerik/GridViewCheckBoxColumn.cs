// Stands in for Telerik's GridViewCheckBoxColumn: a check box column bound through DataMemberBinding.
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewCheckBoxColumn : DataGridCheckBoxColumn
    {
        public Binding DataMemberBinding
        {
            get { return this.Binding as Binding; }
            set { this.Binding = value; }
        }
    }
}
