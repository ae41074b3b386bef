/*
 * Wraps one ReferenceValue for the editor. It keeps the value's company list in step with its
 * CompanyChoices and maps the placeholder range to a null applyRange. The value's lists are edited
 * in place, so changes land directly in the ReferenceValue that SaveReference later collects.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Reference.View
{
    /// <summary>
    /// 编辑中的一个参照值：适用公司的勾选和适用范围
    /// </summary>
    public class ReferenceValueItem : INotifyPropertyChanged
    {
        private readonly ApplyRange noRange;

        /// <param name="applyRanges">可选的适用范围，首项表示没有适用范围</param>
        public ReferenceValueItem(ReferenceValue value, List<ApplyRange> applyRanges, List<Company> companies)
        {
            this.Value = value;
            // applyRanges must hold at least one entry, since the first is taken as the
            // placeholder; an empty list throws here.
            this.noRange = applyRanges[0];
            if (value.companyList == null)
            {
                value.companyList = new BusinessDataSetObject<Company>();
            }
            // 下拉框按对象比对选中项，换成列表里的同一范围
            if (value.applyRange != null)
            {
                // The range is matched by rangeId. If no offered range matches, the value keeps
                // its own object.
                value.applyRange = applyRanges.FirstOrDefault(r => r.rangeId == value.applyRange.rangeId) ?? value.applyRange;
            }
            // Each offered company starts checked when its companyId already appears in the value.
            // For example, a value holding A and C, with A, B and C offered, shows A and C
            // checked.
            this.CompanyChoices = companies
                .Select(c => new CompanyChoice(this, c, value.companyList.list.Any(v => v.companyId == c.companyId)))
                .ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ReferenceValue Value { get; private set; }

        public List<CompanyChoice> CompanyChoices { get; private set; }

        public ApplyRange ApplyRange
        {
            get { return this.Value.applyRange ?? this.noRange; }
            set
            {
                // Compared by reference, so only the placeholder object stores null;
                // CheckReference then requires at least one company for this value.
                this.Value.applyRange = value == this.noRange ? null : value;
                this.OnPropertyChanged("ApplyRange");
            }
        }

        public string CompanyNames
        {
            get { return string.Join("，", this.Value.companyList.list.Select(c => c.companyName)); }
        }

        /// <summary>
        /// 按勾选重排适用公司
        /// </summary>
        internal void UpdateCompanies()
        {
            // The list is rebuilt from scratch in the order of CompanyChoices, not the order in
            // which boxes were ticked. Ticking C and then A still yields A, C, and an unticked
            // company drops out.
            this.Value.companyList.list.Clear();
            foreach (CompanyChoice choice in this.CompanyChoices.Where(c => c.IsChecked))
            {
                this.Value.companyList.list.Add(choice.Company);
            }
            this.OnPropertyChanged("CompanyNames");
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
