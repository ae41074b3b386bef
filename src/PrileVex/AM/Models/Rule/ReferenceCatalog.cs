using PrileVex.AM.Models.CustomModels;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 参照分类 (catalogId comes from AbstractCatalog).
    /// </summary>
    public class ReferenceCatalog : AbstractCatalog
    {
        public string catalogName { get; set; }

        public string levelCode { get; set; }
    }
}
