using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 参照 (prilevex.ba.am.bo.rule.Reference): a named indicator whose values are set per company
    /// or apply range.
    /// </summary>
    public class Reference : AbstractBusinessObject
    {
        public string referenceId { get; set; }

        public string referenceName { get; set; }

        public string refCatalogId { get; set; }

        public BusinessDataSetObject<ReferenceValue> referenceValueList { get; set; } = new BusinessDataSetObject<ReferenceValue>();

        public bool IsValidate { get; set; }
    }
}
