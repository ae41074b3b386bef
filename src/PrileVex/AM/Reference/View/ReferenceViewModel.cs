/*
 * Holds the state for editing and picking references: a copy of the reference being edited with
 * its values, the lists offered for choice, and the picked reference. SelectReferenceView fills it
 * through ReferenceController.LoadReferenceList and reads SelectedReference after the user
 * confirms.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.Portal.Common.UnityModel.ViewModel;

namespace PrileVex.AM.Reference.View
{
    /// <summary>
    /// 参照项的编辑与选择
    /// </summary>
    public class ReferenceViewModel : ViewModelBase
    {
        /// <summary>
        /// 正在编辑的参照（原参照的副本）
        /// </summary>
        public Models.Rule.Reference CurrentReference { get; set; }

        /// <summary>
        /// 正在编辑的参照值
        /// </summary>
        public ObservableCollection<ReferenceValueItem> ValueItems { get; } = new ObservableCollection<ReferenceValueItem>();

        /// <summary>
        /// 可选的适用范围，首项为“（无）”
        /// </summary>
        public List<ApplyRange> ApplyRangeList { get; set; }

        /// <summary>
        /// 可选的适用公司
        /// </summary>
        public List<Company> CompanyList { get; set; }

        /// <summary>
        /// Reference catalogs offered for choosing; SelectReferenceView lists these and shows the
        /// ReferenceList entries whose refCatalogId equals the selected catalog's catalogId.
        /// </summary>
        public List<ReferenceCatalog> ReferenceCatalogList { get; set; }

        /// <summary>
        /// 可选的参照
        /// </summary>
        public List<Models.Rule.Reference> ReferenceList { get; set; }

        /// <summary>
        /// 选中的参照
        /// </summary>
        public Models.Rule.Reference SelectedReference { get; set; }
    }
}
