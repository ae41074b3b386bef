/*
 * Shows a reference picker inside a RadWindow. The constructor has ReferenceController load the
 * lists into a fresh ReferenceViewModel. It then either lists catalogs and fills the grid for the
 * selected catalog, or hides the catalog column and shows every reference. OK stores the grid's
 * choice in ViewModel.SelectedReference and sets IsClickOk before closing, while Cancel closes
 * with IsClickOk still false.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Reference.Controller;
using Telerik.Windows.Controls;

namespace PrileVex.AM.Reference.View
{
    /// <summary>
    /// 选择参照项；确定后选中的参照在 ViewModel.SelectedReference
    /// </summary>
    public partial class SelectReferenceView : UserControl
    {
        /// <param name="isSelectByCatalog">按参照分类列出参照；否则一次列出全部参照</param>
        /// <param name="isOnlyValidated">只列出已验证的参照</param>
        public SelectReferenceView(bool isSelectByCatalog, bool isOnlyValidated)
        {
            InitializeComponent();
            ReferenceController controller = new ReferenceController();
            controller.ViewModel = new ReferenceViewModel();
            controller.LoadReferenceList(isOnlyValidated);
            this.ViewModel = controller.ViewModel;

            if (isSelectByCatalog)
            {
                this.listCatalog.ItemsSource = this.ViewModel.ReferenceCatalogList;
                // With no catalogs nothing is selected, so in this branch the grid never gets an
                // items source.
                if (this.ViewModel.ReferenceCatalogList.Count > 0)
                {
                    this.listCatalog.SelectedIndex = 0;
                }
            }
            else
            {
                this.lblCatalog.Visibility = Visibility.Collapsed;
                this.listCatalog.Visibility = Visibility.Collapsed;
                // A zero width removes the catalog column's space as well as hiding its controls.
                this.columnCatalog.Width = new GridLength(0);
                this.gridReference.ItemsSource = this.ViewModel.ReferenceList;
            }
        }

        /// <summary>
        /// 点了确定
        /// </summary>
        public bool IsClickOk { get; private set; }

        public ReferenceViewModel ViewModel { get; private set; }

        private void ListCatalog_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ReferenceCatalog catalog = this.listCatalog.SelectedItem as ReferenceCatalog;
            // A null selection clears the grid. Otherwise the grid gets the references whose
            // refCatalogId equals the catalog's catalogId, collected into a new list.
            this.gridReference.ItemsSource = catalog == null
                ? null
                : this.ViewModel.ReferenceList.Where(r => r.refCatalogId == catalog.catalogId).ToList();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Models.Rule.Reference reference = this.gridReference.SelectedItem as Models.Rule.Reference;
            // Without a grid selection the dialog stays open, and SelectedReference and IsClickOk
            // keep their prior values.
            if (reference == null)
            {
                Dialogs.Prompt("请选择参照项。");
                return;
            }
            this.ViewModel.SelectedReference = reference;
            // Callers should check IsClickOk before reading SelectedReference, because Cancel
            // closes without setting either.
            this.IsClickOk = true;
            RadWindow.GetParentRadWindow(this).Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            RadWindow.GetParentRadWindow(this).Close();
        }
    }
}
