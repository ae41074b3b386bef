// Stands in for Telerik's RadDatePicker.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// SelectedValue and SelectedDate are kept equal in both directions by their change handlers,
    /// and the inequality checks stop them feeding each other in a loop. DateTimeText is null for
    /// an empty box.
    /// </summary>
    public class RadDatePicker : DatePicker
    {
        /// <summary>
        /// The selected date, for binding (kept equal to SelectedDate).
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(
            "SelectedValue", typeof(DateTime?), typeof(RadDatePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedValueChanged));

        public DateTime? SelectedValue
        {
            get { return (DateTime?)this.GetValue(SelectedValueProperty); }
            set { this.SetValue(SelectedValueProperty, value); }
        }

        /// <summary>
        /// The text typed in the box; null when the box is empty.
        /// </summary>
        public string DateTimeText
        {
            get { return string.IsNullOrEmpty(this.Text) ? null : this.Text; }
        }

        protected override void OnSelectedDateChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            if (this.SelectedValue != this.SelectedDate)
            {
                this.SelectedValue = this.SelectedDate;
            }
        }

        private static void OnSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadDatePicker picker = (RadDatePicker)d;
            if (picker.SelectedDate != picker.SelectedValue)
            {
                picker.SelectedDate = picker.SelectedValue;
            }
        }
    }
}
