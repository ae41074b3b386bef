using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Project
{
    /// <summary>
    /// 查询方案
    /// </summary>
    public class QueryScheme : AbstractBusinessObject
    {
        public string querySchemeId { get; set; }

        public string schemeName { get; set; }

        // The scheme this one was copied from, possibly on another data centre.
        public string refSchemeId { get; set; }

        public string catalogId { get; set; }
    }
}
