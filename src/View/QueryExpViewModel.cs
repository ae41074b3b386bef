using System;

using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;

using PrileVex.AM.Rule.View.Interface;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.Rule;
using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.AM.CommonModule.Model;
using PrileVex.RIA.Base.Collection;
using PrileVex.AM.Models.Misc;

namespace PrileVex.AM.Rule.View
{
    /// <summary>
    /// 查询公式余额表界面
    /// </summary>
    public class QueryExpViewModel : ViewModelBase, IQueryExpViewModel
    {
        /// <summary>
        /// 查询公式目录集合
        /// </summary>
        public IBusinessDataSetObject<AMCatalog> QueryExpCatalogList { get; set; }
        /// <summary>
        /// 查询公式集合
        /// </summary>
        public IBusinessDataSetObject<QueryExp> QueryExpList { get; set; }
        /// <summary>
        /// 当前查询公式
        /// </summary>
        public QueryExp CurQueryExp { get; set; }
        /// <summary>
        /// 父选额
        /// </summary>
        public RadTreeViewItem PItem { get; set; }
        /// <summary>
        /// 操作符
        /// </summary>
        public OperatorType CurrentOperator { get; set; }
        /// <summary>
        /// 查询公式明细
        /// </summary>
        public IBusinessDataSetObject<QueryExpItem> CurQueryExpItemList { get; set; }
        /// <summary>
        /// 公司集合
        /// </summary>
        public IBusinessDataSetObject<Company> CompanyList { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 是否确认后
        /// </summary>
        public bool IsAuditConfirm { get; set; }
        /// <summary>
        /// 管理对象类型
        /// </summary>
        public IBusinessDataSetObject<GLDXLXEntity> gldxlxList { get; set; }
    }
}
