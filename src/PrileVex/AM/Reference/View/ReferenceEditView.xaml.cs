/*
 * Code-behind of the reference dialog. It binds to the controller's view model and passes add,
 * delete and save to the controller. It closes its parent RadWindow with DialogResult true only
 * after SaveReference returns no message, which the ModifyReference callback takes as the signal
 * to copy the edits back.
 */
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Reference.Controller;
using Telerik.Windows.Controls;

namespace PrileVex.AM.Reference.View
{
    /// <summary>
    /// 参照项：名称和参照值（适用公司、适用范围）
    /// </summary>
    public partial class ReferenceEditView : UserControl
    {
        private readonly ReferenceController controller;

        public ReferenceEditView(ReferenceController controller)
        {
            InitializeComponent();
            this.controller = controller;
            this.DataContext = controller.ViewModel;
            // Selecting the first value on open puts its details in the panel at once; with no
            // values, nothing is selected.
            if (controller.ViewModel.ValueItems.Count > 0)
            {
                this.gridValues.SelectedIndex = 0;
            }
        }

        private void GridValues_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // The detail panel is usable only while a value is selected, so its fields always edit
            // an existing item.
            this.panelValue.IsEnabled = this.gridValues.SelectedItem != null;
        }

        private void BtnAddValue_Click(object sender, RoutedEventArgs e)
        {
            // Selecting the new item at once puts it in the detail panel for editing.
            this.gridValues.SelectedItem = this.controller.AddReferenceValue();
        }

        private void BtnDeleteValue_Click(object sender, RoutedEventArgs e)
        {
            ReferenceValueItem item = this.gridValues.SelectedItem as ReferenceValueItem;
            if (item == null)
            {
                Dialogs.Prompt("请选择要删除的参照值。");
                return;
            }
            this.controller.DeleteReferenceValue(item);
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            string message = this.controller.SaveReference();
            if (message != null)
            {
                Dialogs.Prompt(message);
                return;
            }
            RadWindow window = RadWindow.GetParentRadWindow(this);
            // This is not reached when the save returns a message, so the dialog stays open and
            // the input can be corrected.
            window.DialogResult = true;
            window.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            RadWindow window = RadWindow.GetParentRadWindow(this);
            window.DialogResult = false;
            window.Close();
        }
    }
}
