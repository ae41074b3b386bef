// Stands in for Telerik's GridViewDataColumn: a text column bound through DataMemberBinding.
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewDataColumn : DataGridTextColumn
    {
        public Binding DataMemberBinding
        {
            get { return this.Binding as Binding; }
            set { this.Binding = value; }
        }
    }
}
