// Stands in for Telerik's RadDropDownButton: a button that opens DropDownContent below itself.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A toggle button whose IsChecked opens and closes the popup through a two-way binding. While
    /// the popup is open the button ignores hits, so a click on it only closes the popup through
    /// StaysOpen.
    /// </summary>
    public class RadDropDownButton : ToggleButton
    {
        private readonly Popup popup = new Popup();
        private readonly Border popupBorder = new Border();

        public RadDropDownButton()
        {
            this.popupBorder.Background = SystemColors.WindowBrush;
            this.popupBorder.BorderBrush = SystemColors.ActiveBorderBrush;
            this.popupBorder.BorderThickness = new Thickness(1);
            this.popup.Child = this.popupBorder;
            this.popup.PlacementTarget = this;
            this.popup.Placement = PlacementMode.Bottom;
            this.popup.StaysOpen = false;
            // 弹出框与按钮的按下状态同步
            this.popup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = this, Mode = BindingMode.TwoWay });
            // While open, a click on the button only closes the drop-down (it must not reopen it).
            this.popup.Opened += delegate { this.IsHitTestVisible = false; };
            this.popup.Closed += delegate { this.IsHitTestVisible = true; };
        }

        public object DropDownContent
        {
            get { return this.popupBorder.Child; }
            set { this.popupBorder.Child = value as UIElement; }
        }

        public bool IsOpen
        {
            get { return this.IsChecked == true; }
            set { this.IsChecked = value; }
        }
    }
}
