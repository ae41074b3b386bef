/*
 * Builds Telerik RadWindow dialogs. ShowModelDialog hosts any content, while Prompt, Confirm,
 * Alert and Error share ShowMessage, which lays out a wrapped message above a right-aligned button
 * row. Each button sets DialogResult and then closes the window, so a closed handler can read
 * which button was chosen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace PrileVex.AM.Common.Dialog
{
    /// <summary>
    /// 模式对话框与消息框：内容放在 RadWindow 中，关闭时窗口的 DialogResult 交给 closed
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// 以模式窗口显示内容；size 为空时窗口随内容大小，否则为窗口的最小大小
        /// </summary>
        public static void ShowModelDialog(FrameworkElement content, string title, EventHandler<WindowClosedEventArgs> closed = null, Window owner = null, Size size = default)
        {
            RadWindow window = new RadWindow
            {
                Header = title,
                Content = content,
                Owner = owner,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // With the default size the window sizes itself; otherwise each side is the larger of
            // the requested size and what the content needs plus the border, e.g. requested width
            // 400, measured content 500 and borders 4 and 4 give 508.
            if (size != default(Size))
            {
                // 窗口不小于内容：内容声明的宽高，未声明宽度时取测得的宽度，另加窗口边框
                Thickness frame = SystemParameters.WindowResizeBorderThickness;
                // Measuring against unlimited space yields the content's natural DesiredSize.
                content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                window.Width = Math.Max(size.Width, content.DesiredSize.Width + frame.Left + frame.Right);
                // Height uses only the declared Height, with NaN counted as 0, plus caption and
                // borders, so content with no explicit height adds nothing beyond the window
                // chrome.
                window.Height = Math.Max(size.Height, (double.IsNaN(content.Height) ? 0 : content.Height) + SystemParameters.WindowCaptionHeight + frame.Top + frame.Bottom);
            }
            if (closed != null)
            {
                // Attached before ShowDialog so the handler is in place for any close.
                window.Closed += closed;
            }
            window.ShowDialog();
        }

        /// <summary>
        /// 提示，确定后以 DialogResult 为 true 关闭
        /// </summary>
        public static void Prompt(string message, EventHandler<WindowClosedEventArgs> closed = null)
        {
            ShowMessage("提示", message, closed, false);
        }

        /// <summary>
        /// 确认，是为 true，否为 false
        /// </summary>
        public static void Confirm(string message, EventHandler<WindowClosedEventArgs> closed)
        {
            ShowMessage("确认", message, closed, true);
        }

        public static void Alert(string message)
        {
            ShowMessage("警告", message, null, false);
        }

        public static void Error(string message)
        {
            ShowMessage("错误", message, null, false);
        }

        /// <summary>
        /// 写到调试输出，不显示窗口
        /// </summary>
        public static void Debug(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>
        /// A confirm box gets Yes (true) and No (false); every other kind gets a single OK button
        /// whose result is true.
        /// </summary>
        private static void ShowMessage(string title, string message, EventHandler<WindowClosedEventArgs> closed, bool isConfirm)
        {
            RadWindow window = new RadWindow { Header = title, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(MakeButton(window, isConfirm ? "是" : "确定", true));
            if (isConfirm)
            {
                buttons.Children.Add(MakeButton(window, "否", false));
            }
            StackPanel panel = new StackPanel { Margin = new Thickness(12), MinWidth = 240 };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 420, Margin = new Thickness(0, 0, 0, 12) });
            panel.Children.Add(buttons);
            window.Content = panel;
            if (closed != null)
            {
                window.Closed += closed;
            }
            window.ShowDialog();
        }

        private static Button MakeButton(RadWindow window, string text, bool result)
        {
            // The true button is the default (Enter) and the false button is the cancel (Esc). A
            // lone OK button is the default only, with no cancel button.
            Button button = new Button { Content = text, MinWidth = 70, Margin = new Thickness(6, 0, 0, 0), IsDefault = result, IsCancel = !result };
            button.Click += (sender, e) =>
            {
                // DialogResult is set before Close so that Closed handlers receive it.
                window.DialogResult = result;
                window.Close();
            };
            return button;
        }
    }
}
