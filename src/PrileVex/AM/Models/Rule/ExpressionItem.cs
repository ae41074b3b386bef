using PrileVex.AM.Models.External;
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 表达式组成项 (prilevex.ba.am.bo.rule.ExpressionItem): one fetched value of a formula, or,
    /// without ids, an operator kept only for display.
    /// </summary>
    public class ExpressionItem : AbstractBusinessObject
    {
        private string _expItemShowName;

        public string expItemId { get; set; }

        public string expId { get; set; }

        // label in the formula: "A", "B", ...
        public string expItemName { get; set; }

        public string expItemShowName
        {
            get { return _expItemShowName; }
            set { _expItemShowName = value; RaisePropertyChanged(nameof(expItemShowName)); }
        }

        public int expItemNo { get; set; }

        // 1 Fmis fetch, 2 ratio, 3 reference, 4 constant
        public int fetchType { get; set; }

        public FmisFormula formula { get; set; }

        public string formulaId { get; set; }

        // readable text of the fetched value, from the source fetchType names
        public string formulaComment
        {
            get
            {
                switch (fetchType)
                {
                    case 1: return formula == null ? null : formula.bdszw;
                    case 2: return ratioFetch == null ? null : ratioFetch.chnExp;
                    case 3: return reference == null ? null : reference.referenceName;
                    case 4: return constantValue.ToString();
                    default: return expItemShowName;
                }
            }
        }

        public RatioFetch ratioFetch { get; set; }

        public string fetchId { get; set; }

        public Reference reference { get; set; }

        public string referenceId { get; set; }

        public decimal constantValue { get; set; }

        public string compId { get; set; }

        public string dataCenter { get; set; }

        // the item list of the fetch view shows the items without a template
        public override string ToString()
        {
            return expItemShowName;
        }
    }
}
