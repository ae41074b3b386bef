/*
 * Query handler fixed to the MXZQueryExp query type; all behaviour comes from QueryHandler.
 */
using PrileVex.AM.Models.Project.Audit;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 明细帐查询条件
    /// </summary>
    public class MXZQueryHandler : QueryHandler
    {
        public MXZQueryHandler()
            : base(QueryExpType.MXZQueryExp)
        {
        }
    }
}
