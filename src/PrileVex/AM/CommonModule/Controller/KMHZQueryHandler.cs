/*
 * Query handler fixed to the KMHZExp query type; all behaviour comes from QueryHandler.
 */
using PrileVex.AM.Models.Project.Audit;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 科目汇总查询条件
    /// </summary>
    public class KMHZQueryHandler : QueryHandler
    {
        public KMHZQueryHandler()
            : base(QueryExpType.KMHZExp)
        {
        }
    }
}
