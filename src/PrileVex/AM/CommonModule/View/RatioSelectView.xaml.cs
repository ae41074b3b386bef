/*
 * Lets the user pick one indicator (a RatioFetch) from the list that ExternalService returns, and
 * reports the choice to whoever opened the hosting RadWindow. OK, Cancel and a double-click all
 * end in Close, which sets the window's DialogResult before closing it. On OK the picked item goes
 * into ViewModel and IsClickOk is set, so callers can read either.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.External;
using PrileVex.AM.ServiceProxy;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 指标选择：确定后 ViewModel 为所选指标（fetchId 为指标编号，chnExp 为指标名称）
    /// </summary>
    public partial class RatioSelectView : UserControl
    {
        public RatioSelectView()
        {
            InitializeComponent();
            // The list is fetched once, synchronously, when the control is built; the items are
            // the RatioFetch objects themselves, which OK casts back.
            this.lstRatio.ItemsSource = new ExternalService().GetRatioList().list;
        }

        public bool IsClickOk { get; private set; }

        public RatioFetch ViewModel { get; private set; }

        private void LstRatio_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with nothing selected does nothing, rather than showing OK's prompt.
            if (this.lstRatio.SelectedItem != null)
            {
                this.BtnOK_Click(sender, e);
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.lstRatio.SelectedItem == null)
            {
                Dialogs.Prompt("请选择指标。");
                return;
            }
            this.ViewModel = (RatioFetch)this.lstRatio.SelectedItem;
            this.IsClickOk = true;
            this.Close(true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsClickOk = false;
            this.Close(false);
        }

        private void Close(bool result)
        {
            RadWindow window = RadWindow.GetParentRadWindow(this);
            window.DialogResult = result;
            window.Close();
        }
    }
}
