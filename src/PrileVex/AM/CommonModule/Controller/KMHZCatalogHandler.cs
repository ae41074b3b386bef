/*
 * Catalog handler fixed to the KMHZExp query type, with its tree root labelled 科目汇总查询.
 */
using PrileVex.AM.Models.Project.Audit;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 科目汇总查询条件的分类
    /// </summary>
    public class KMHZCatalogHandler : CatalogHandler
    {
        public KMHZCatalogHandler()
            : base(QueryExpType.KMHZExp, "科目汇总查询")
        {
        }
    }
}
