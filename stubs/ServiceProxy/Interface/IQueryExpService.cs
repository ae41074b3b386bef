// Stands in for the application server's query-condition service contract.
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IQueryExpService
    {
        QueryExp GetQueryExpByExpId(string expId);

        QueryExp GetQueryExpById(string queryExpId);

        string GetQueryExpFullName(string queryExpId);

        IBusinessDataSetObject<QueryExp> GetQueryExpList();

        IBusinessDataSetObject<QueryExp> GetQueryExpList(CatalogType catalogType);

        IBusinessDataSetObject<QueryExp> GetQueryExpListWithoutQueryExp();

        IBusinessDataSetObject<QueryExp> GetQueryExpListByCatalogId(string catalogId);

        IBusinessDataSetObject<QueryExp> GetQueryExpListByCatalogIdWithoutQueryExp(string catalogId);

        string GetExpByExpIdOrExpLobId(string queryExpId, long queryExpLobId);

        bool DeleteQueryExp(string queryExpId);

        bool IsAlreadyDownQueryExp(string queryExpId);

        bool IsSitedQueryExp(string queryExpId);

        void SaveQueryExp(QueryExp queryExp);

        IBusinessDataSetObject<GLDXLXEntity> GetGldxlxList();

        bool CheckUnique(QueryExp queryExp, CatalogType catalogType);
    }
}
