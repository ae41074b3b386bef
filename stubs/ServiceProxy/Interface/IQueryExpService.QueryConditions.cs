// Stands in for the application server's reading of query conditions by kind of query.
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IQueryExpService
    {
        IBusinessDataSetObject<QueryExp> GetQueryExpListByQueryType(QueryExpType queryType);
    }
}
