/*
 * A query scheme catalog; its catalogId comes from AbstractCatalog, so TreeNodeInfo gives it the
 * catalog icon.
 */
using PrileVex.AM.Models.CustomModels;

namespace PrileVex.AM.Models.Project
{
    /// <summary>
    /// 查询方案目录
    /// </summary>
    public class SchemeCatalog : AbstractCatalog
    {
        public string catalogName { get; set; }

        public string levelCode { get; set; }
    }
}
