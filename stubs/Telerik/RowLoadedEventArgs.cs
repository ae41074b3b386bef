// Stands in for Telerik's RowLoadedEventArgs (RadGridView.RowLoaded).
using System;

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// Row is only given through the constructor.
    /// </summary>
    public class RowLoadedEventArgs : EventArgs
    {
        public RowLoadedEventArgs(GridViewRow row)
        {
            this.Row = row;
        }

        public GridViewRow Row { get; private set; }
    }
}
