// Stands in for Telerik's RadColorPicker: a drop-down of colour swatches.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A combo box of ten frozen brushes drawn as 32 by 12 swatches, with the first (black)
    /// selected. Setting SelectedColor to a colour outside the list appends a new brush for it and
    /// selects that brush.
    /// </summary>
    public class RadColorPicker : ComboBox
    {
        public RadColorPicker()
        {
            Color[] palette =
            {
                Colors.Black, Colors.White, Colors.Gray, Colors.Red, Colors.Orange,
                Colors.Yellow, Colors.Green, Colors.Cyan, Colors.Blue, Colors.Purple
            };
            foreach (Color color in palette)
            {
                this.Items.Add(NewBrush(color));
            }
            // 每项显示为色块
            FrameworkElementFactory swatch = new FrameworkElementFactory(typeof(Rectangle));
            swatch.SetValue(Rectangle.WidthProperty, 32.0);
            swatch.SetValue(Rectangle.HeightProperty, 12.0);
            swatch.SetValue(Rectangle.StrokeProperty, Brushes.DarkGray);
            swatch.SetBinding(Shape.FillProperty, new Binding());
            this.ItemTemplate = new DataTemplate { VisualTree = swatch };
            this.SelectedIndex = 0;
        }

        /// <summary>
        /// The chosen colour (black when none); a colour outside the list is added to it.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                SolidColorBrush brush = this.SelectedItem as SolidColorBrush;
                return brush == null ? Colors.Black : brush.Color;
            }
            set
            {
                SolidColorBrush brush = this.Items.OfType<SolidColorBrush>().FirstOrDefault(b => b.Color == value);
                if (brush == null)
                {
                    brush = NewBrush(value);
                    this.Items.Add(brush);
                }
                this.SelectedItem = brush;
            }
        }

        private static SolidColorBrush NewBrush(Color color)
        {
            SolidColorBrush brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
