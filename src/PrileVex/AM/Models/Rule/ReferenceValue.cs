using PrileVex.AM.Models.Misc;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 参照值: one value of a reference, for its companies or its apply range.
    /// </summary>
    public class ReferenceValue : AbstractBusinessObject
    {
        public BusinessDataSetObject<Company> companyList { get; set; } = new BusinessDataSetObject<Company>();

        public ApplyRange applyRange { get; set; }
    }
}
