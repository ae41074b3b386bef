using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// One term of a list-check condition (prilevex.ba.am.bo.rule.ListCheckConditionItem).
    /// </summary>
    public class ListCheckConditionItem : AbstractBusinessObject
    {
        // 1 field of list 1, 2 field of list 2, 3 constant, 4 operator
        public int fieldType { get; set; }

        public string fieldName { get; set; }

        public string fieldCaption { get; set; }

        // text shown in the condition list
        public string fieldComment { get; set; }
    }
}
