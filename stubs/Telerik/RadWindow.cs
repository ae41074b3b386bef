// Stands in for Telerik's RadWindow: a window whose ShowDialog returns at once.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// ShowDialog shows the window and returns at once (the callers fill it afterwards); the window
    /// stays modal-like by disabling its owner until it closes. DialogResult is a plain value that
    /// Closed hands over in WindowClosedEventArgs.
    /// </summary>
    public class RadWindow : Window
    {
        // The owner ShowDialog disabled, and whether this window is on its way out.
        private Window disabledOwner;
        private bool isClosing;

        /// <summary>
        /// 标题 (Window.Title)
        /// </summary>
        public object Header
        {
            get { return this.Title; }
            set { this.Title = value == null ? null : value.ToString(); }
        }

        /// <summary>
        /// Telerik hides the close button when false; kept as a plain value here.
        /// </summary>
        public bool CanClose { get; set; } = true;

        /// <summary>
        /// Set before Close(); hides Window.DialogResult, which throws for a window not shown by
        /// Window.ShowDialog.
        /// </summary>
        public new bool? DialogResult { get; set; }

        public new event EventHandler<WindowClosedEventArgs> Closed;

        /// <summary>
        /// Shows the window over the active window and returns at once.
        /// </summary>
        public new void ShowDialog()
        {
            if (this.Owner == null)
            {
                this.Owner = FindOwner(this);
            }
            // Telerik sizes the window to its content unless a size is given.
            if (this.SizeToContent == SizeToContent.Manual)
            {
                if (double.IsNaN(this.Width) && double.IsNaN(this.Height))
                {
                    this.SizeToContent = SizeToContent.WidthAndHeight;
                }
                else if (double.IsNaN(this.Width))
                {
                    this.SizeToContent = SizeToContent.Width;
                }
                else if (double.IsNaN(this.Height))
                {
                    this.SizeToContent = SizeToContent.Height;
                }
            }
            this.Show();
            if (this.Owner != null && !this.isClosing)
            {
                this.Owner.IsEnabled = false;
                this.disabledOwner = this.Owner;
            }
        }

        /// <summary>
        /// The RadWindow that hosts the element, or null.
        /// </summary>
        public static RadWindow GetParentRadWindow(DependencyObject element)
        {
            while (element != null && !(element is RadWindow))
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(element);
                if (parent == null && element is Visual)
                {
                    parent = VisualTreeHelper.GetParent(element);
                }
                element = parent;
            }
            return element as RadWindow;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (e.Cancel)
            {
                return;
            }
            this.isClosing = true;
            // The owner is enabled again before this window goes, so it gets the focus back;
            // not while another window shown over it is still open.
            Window owner = this.disabledOwner;
            if (owner != null && !owner.OwnedWindows.OfType<RadWindow>().Any(w => w != this && w.disabledOwner == owner && !w.isClosing && w.IsVisible))
            {
                owner.IsEnabled = true;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (this.Closed != null)
            {
                this.Closed(this, new WindowClosedEventArgs { DialogResult = this.DialogResult });
            }
        }

        // 当前活动窗口；没有则取最后打开的可用窗口
        private static Window FindOwner(Window self)
        {
            if (Application.Current == null)
            {
                return null;
            }
            Window[] windows = Application.Current.Windows.OfType<Window>()
                .Where(w => w != self && w.IsVisible && !(w is RadWindow && ((RadWindow)w).isClosing))
                .ToArray();
            return windows.FirstOrDefault(w => w.IsActive) ?? windows.LastOrDefault(w => w.IsEnabled);
        }
    }
}
