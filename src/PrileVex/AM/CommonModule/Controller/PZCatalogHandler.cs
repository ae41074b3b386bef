/*
 * Catalog handler fixed to the VoucherExp query type, with its tree root labelled 凭证查询.
 */
using PrileVex.AM.Models.Project.Audit;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 凭证查询条件的分类
    /// </summary>
    public class PZCatalogHandler : CatalogHandler
    {
        public PZCatalogHandler()
            : base(QueryExpType.VoucherExp, "凭证查询")
        {
        }
    }
}
