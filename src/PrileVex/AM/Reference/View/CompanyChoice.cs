/*
 * A check-box entry for one company within a reference value. Setting IsChecked stores the flag
 * and has the owning item rebuild its company list, while the constructor sets the starting state
 * without that rebuild.
 */
using PrileVex.AM.Models.Misc;

namespace PrileVex.AM.Reference.View
{
    /// <summary>
    /// 参照值里的一个可选公司
    /// </summary>
    public class CompanyChoice
    {
        private readonly ReferenceValueItem owner;
        private bool isChecked;

        public CompanyChoice(ReferenceValueItem owner, Company company, bool isChecked)
        {
            this.owner = owner;
            this.Company = company;
            this.isChecked = isChecked;
        }

        public Company Company { get; private set; }

        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                this.isChecked = value;
                this.owner.UpdateCompanies();
            }
        }
    }
}
