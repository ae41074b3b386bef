/*
 * State contract for the query-scheme screen. It holds the catalog and scheme lists, the current
 * scheme and its condition items, a RadTreeViewItem and the current operator, along with a company
 * list, a time range, an IsAuditConfirm flag and gldxlxList.
 */
using System;

using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.Rule;
using Telerik.Windows.Controls;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Common;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IQueryExpViewModel : IViewModelBase
    {
        /// <summary>
        /// 查询方案目录列表，格式为Silverlight通用树形
        /// </summary>
        IBusinessDataSetObject<AMCatalog> QueryExpCatalogList { get; set; }

        IBusinessDataSetObject<QueryExp> QueryExpList { get; set; }

        QueryExp CurQueryExp { get; set; }

        RadTreeViewItem PItem { get; set; }

        OperatorType CurrentOperator { get; set; }

        /// <summary>
        /// 查询方案条件
        /// </summary>
        IBusinessDataSetObject<QueryExpItem> CurQueryExpItemList { get; set; }

        IBusinessDataSetObject<Company> CompanyList { get; set; }

        /// <summary>
        /// BeginTime and EndTime are non-nullable, so null checks cannot tell an unset time from a
        /// real one.
        /// </summary>
        DateTime BeginTime { get; set; }

        DateTime EndTime { get; set; }

        bool IsAuditConfirm { get; set; }

        /// <summary>
        /// 单据查询中的"账簿性质"
        /// </summary>
        IBusinessDataSetObject<GLDXLXEntity> gldxlxList { get; set; }


    }
}
