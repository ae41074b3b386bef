/*
 * A company list that host views embed for ticking companies. Init picks the candidates from a
 * source type, sets single or multiple selection and pre-ticks given companies; the Selected*
 * properties read the ticks back in list order. Hosts learn of user changes through
 * SelectionChanged, which is held back while Init fills the list. Init matches companies across
 * lists by companyId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using PrileVex.AM.Common.Enum;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.ServiceProxy;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 单位列表，勾选适用单位（或取数单位）
    /// </summary>
    public partial class SelectCompanyMainView : UserControl
    {
        /// <summary>
        /// Starts empty, so SelectedCompanys returns an empty set before Init is called.
        /// </summary>
        private IBusinessDataSetObject<Company> companys = new BusinessDataSetObject<Company>();
        private bool isLoading;

        public SelectCompanyMainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 用户改变勾选时触发
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// 只读时不能改变勾选
        /// </summary>
        public bool IsViewReadOnly
        {
            get { return !this.lstCompany.IsEnabled; }
            set { this.lstCompany.IsEnabled = !value; }
        }

        /// <summary>
        /// 勾选的单位，按列表顺序
        /// </summary>
        public IBusinessDataSetObject<Company> SelectedCompanys
        {
            get
            {
                BusinessDataSetObject<Company> selected = new BusinessDataSetObject<Company>();
                // Walks the source list rather than SelectedItems, so the result is in list order,
                // not click order: ticking C and then A in list A,B,C gives A,C.
                foreach (Company company in this.companys.list.Where(c => this.lstCompany.SelectedItems.Contains(c)))
                {
                    selected.list.Add(company);
                }
                return selected;
            }
        }

        public IList<string> SelectedCompanyNames
        {
            get { return this.SelectedCompanys.list.Select(c => c.companyName).ToList(); }
        }

        /// <summary>
        /// 当前公司代码下的单位，不勾选
        /// </summary>
        public void Init(bool isSingleSelect)
        {
            this.Init(CompanyDataSourceType.CertainCompanies, null, isSingleSelect, null, null);
        }

        /// <summary>
        /// 按来源取可选单位，并勾选 selectedCompanys 中可选的那些（按单位编号）。
        /// CertainCompanies：当前公司代码下的单位；UserDefine：userDefineCompanys，未给时同前；
        /// ShieldCompany：当前公司代码下的单位去掉 shieldCompanys
        /// </summary>
        public void Init(CompanyDataSourceType sourceType, IBusinessDataSetObject<Company> userDefineCompanys, bool isSingleSelect,
            IBusinessDataSetObject<Company> selectedCompanys, IBusinessDataSetObject<Company> shieldCompanys)
        {
            // The current company code's list is always fetched. For UserDefine with a non-null
            // list it is replaced, and for ShieldCompany entries are removed from it in place.
            IBusinessDataSetObject<Company> source = new MiscService().GetCompanyListByCompanyCode();
            if (sourceType == CompanyDataSourceType.UserDefine && userDefineCompanys != null)
            {
                source = userDefineCompanys;
            }
            else if (sourceType == CompanyDataSourceType.ShieldCompany && shieldCompanys != null)
            {
                foreach (Company shield in shieldCompanys.list)
                {
                    // Shielded companies are matched by companyId; ids not in the list are
                    // ignored.
                    Company company = source.list.FirstOrDefault(c => c.companyId == shield.companyId);
                    if (company != null)
                    {
                        source.list.Remove(company);
                    }
                }
            }
            this.companys = source;

            // isLoading stops the selection changes caused by setting ItemsSource and by
            // pre-ticking from raising SelectionChanged.
            this.isLoading = true;
            this.lstCompany.SelectionMode = isSingleSelect ? SelectionMode.Single : SelectionMode.Multiple;
            this.lstCompany.ItemsSource = this.companys.list;
            if (selectedCompanys != null)
            {
                // In single mode only the first match in list order is selected: with list A,B,C
                // and selectedCompanys C,B, B is selected.
                foreach (Company company in this.companys.list.Where(c => selectedCompanys.list.Any(s => s.companyId == c.companyId)))
                {
                    if (isSingleSelect)
                    {
                        this.lstCompany.SelectedItem = company;
                        break;
                    }
                    this.lstCompany.SelectedItems.Add(company);
                }
            }
            this.isLoading = false;
        }

        private void LstCompany_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 不让列表的路由事件冒泡到宿主界面的同名事件
            e.Handled = true;
            if (!this.isLoading && this.SelectionChanged != null)
            {
                this.SelectionChanged(this, EventArgs.Empty);
            }
        }
    }
}
