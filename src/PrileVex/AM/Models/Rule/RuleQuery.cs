using System;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// The terms of a rule search.
    /// </summary>
    public class RuleQuery
    {
        public string ruleName { get; set; }

        public string auditAim { get; set; }

        public string ruleNO { get; set; }

        public DateTime beginDate { get; set; }

        public DateTime endDate { get; set; }

        // -1 all, 0 invalid, 1 valid
        public int validsign { get; set; }

        public string dataCenterCode { get; set; }

        // 1: also rules only seen here
        public int isSee { get; set; }
    }
}
