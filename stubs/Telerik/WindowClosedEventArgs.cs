// Stands in for Telerik's WindowClosedEventArgs: the result a RadWindow closed with.
using System;

namespace Telerik.Windows.Controls
{
    public class WindowClosedEventArgs : EventArgs
    {
        /// <summary>
        /// RadWindow.DialogResult when the window closed; null when closed from the title bar.
        /// </summary>
        public bool? DialogResult { get; set; }
    }
}
