using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// One part of a query condition being edited: a condition or an operator.
    /// </summary>
    public class QueryExpItem : AbstractBusinessObject
    {
        // the part as XML ("<queryCon>...</queryCon>")
        public string queryExp { get; set; }

        // "0" condition, "1" operator
        public string type { get; set; }

        public string queryExpDispName { get; set; }
    }
}
