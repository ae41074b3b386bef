/*
 * Catalog handler fixed to the MXZQueryExp query type, with its tree root labelled 明细帐查询.
 */
using PrileVex.AM.Models.Project.Audit;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 明细帐查询条件的分类
    /// </summary>
    public class MXZCatalogHandler : CatalogHandler
    {
        public MXZCatalogHandler()
            : base(QueryExpType.MXZQueryExp, "明细帐查询")
        {
        }
    }
}
