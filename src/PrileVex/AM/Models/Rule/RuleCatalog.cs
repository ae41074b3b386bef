using PrileVex.AM.Models.CustomModels;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 规则分类 (catalogId comes from AbstractCatalog).
    /// </summary>
    public class RuleCatalog : AbstractCatalog
    {
        public string catalogName { get; set; }

        public string compId { get; set; }

        public string dataCenter { get; set; }
    }
}
