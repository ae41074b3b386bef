using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Misc
{
    /// <summary>
    /// One id in a list of ids sent to the server (catalog, rule, method or expression).
    /// </summary>
    public class AuditID : AbstractBusinessObject
    {
        public string id { get; set; }
    }
}
