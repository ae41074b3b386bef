/*
 * Base class that fixes one QueryExpType at construction and lists the query expressions of that
 * type through QueryExpService; subclasses only pass the type.
 */
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 某一类查询条件（queryType）
    /// </summary>
    public abstract class QueryHandler : IQueryHandler
    {
        /// <summary>
        /// Each handler creates its own service proxy along with the instance.
        /// </summary>
        private readonly IQueryExpService queryExpService = new QueryExpService();
        private readonly QueryExpType queryType;

        protected QueryHandler(QueryExpType queryType)
        {
            this.queryType = queryType;
        }

        public IBusinessDataSetObject<QueryExp> GetQueryExpList()
        {
            return this.queryExpService.GetQueryExpListByQueryType(this.queryType);
        }
    }
}
