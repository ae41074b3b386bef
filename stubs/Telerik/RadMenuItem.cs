// Stands in for Telerik's RadMenuItem (Click hands a RadRoutedEventArgs).
using System;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Click here is an ordinary event that hides MenuItem.Click and is raised after the base click
    /// handling.
    /// </summary>
    public class RadMenuItem : MenuItem
    {
        public new event EventHandler<RadRoutedEventArgs> Click;

        protected override void OnClick()
        {
            base.OnClick();
            if (this.Click != null)
            {
                this.Click(this, new RadRoutedEventArgs(ClickEvent, this));
            }
        }
    }
}
