/*
 * Defines the controller contract for the query-scheme screen. It loads catalogs and schemes into
 * a get-only IQueryExpViewModel, fetches schemes by catalog, deletes and checks a scheme, and
 * validates formula text.
 */
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Common;
using PrileVex.AM.Rule.Helper;
using PrileVex.AM.ServiceProxy.Helper;

namespace PrileVex.AM.Rule.Controller.Interface
{
    public interface IQueryExpController : IControlBase
    {
        /// <summary>
        /// Get-only, unlike the settable ViewModel of the other controllers.
        /// </summary>
        IQueryExpViewModel ViewModel { get; }
        void GetQueryExpCatalogList();
        void GetQueryExpList();

        //当归档区域为探针归档内容时使用如下方法代替当归档区域为左侧规则树区域归档内容的方法
        void GetQueryExpListWithoutQueryExp();
        IBusinessDataSetObject<QueryExp> GetQueryExpListByCatalogId(string catalogId);
        IBusinessDataSetObject<QueryExp> GetQueryExpListByCatalogIdWithoutQueryExp(string catalogId);
        void GetExpByQueryExp(QueryExp queryExp);

        bool DeleteQueryExp();

        bool IsAlreadyDownQueryExp();
        bool IsSitedQueryExp();

        string GetQueryExpFullName();

        void SetQueryExpList();

        bool CheckFormulaIsOk(string express);

        void GetGldxlxList();


        /// <summary>
        /// Overloads of the catalog and list loaders that take a CatalogType.
        /// </summary>
        void GetQueryExpCatalogList(CatalogType catalogType);

        void GetQueryExpList(CatalogType catalogType);
    }
}
