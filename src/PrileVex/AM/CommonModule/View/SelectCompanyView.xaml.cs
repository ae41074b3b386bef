/*
 * Window for ticking companies under the current company code. It uses the embedded list in
 * multiple-select mode with nothing pre-ticked, and OK and Cancel only set the parent RadWindow's
 * DialogResult and close it.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 适用单位选择窗口：当前公司代码下的单位
    /// </summary>
    public partial class SelectCompanyView : UserControl
    {
        public SelectCompanyView()
        {
            InitializeComponent();
            this.selectCompanyMainView.Init(false);
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close(true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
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
