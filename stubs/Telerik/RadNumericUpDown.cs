// Stands in for Telerik's RadNumericUpDown: a number box; the Up and Down keys step the value by 1.
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public class RadNumericUpDown : TextBox
    {
        private double? value;

        public event EventHandler<RadRangeBaseValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// The number in the box; null when the box is empty or holds no number.
        /// </summary>
        public double? Value
        {
            get { return this.value; }
            set { this.Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double number;
            double? newValue = double.TryParse(this.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ? number : (double?)null;
            if (newValue != this.value)
            {
                this.value = newValue;
                if (this.ValueChanged != null)
                {
                    this.ValueChanged(this, new RadRangeBaseValueChangedEventArgs(TextChangedEvent, this));
                }
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!e.Handled && !this.IsReadOnly && (e.Key == Key.Up || e.Key == Key.Down))
            {
                this.Value = (this.value ?? 0) + (e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
            }
        }
    }
}
