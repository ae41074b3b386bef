/*
 * Reads the query expressions of a single query type.
 */
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.CommonModule.Controller.Interface
{
    /// <summary>
    /// 一类查询条件的读取
    /// </summary>
    public interface IQueryHandler
    {
        IBusinessDataSetObject<QueryExp> GetQueryExpList();
    }
}
