using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.External
{
    /// <summary>
    /// 财务取数公式, as returned by the finance system's fetch dialog.
    /// </summary>
    public class FmisFormula : AbstractBusinessObject
    {
        public string formulaId { get; set; }

        // The formula as SQL, and as readable text (表达式中文).
        public string bdssql { get; set; }

        public string bdszw { get; set; }

        public string compId { get; set; }

        public string dataCenter { get; set; }
    }
}
