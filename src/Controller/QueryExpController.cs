/*
 * Backs the query-expression screens by loading expression and catalog lists from service proxies
 * into a view model it owns, and by parsing a stored expression string into that view model's
 * dates and item rows. The string is tag-delimited text read with plain index searches rather than
 * an XML parser, so only the first occurrence of each tag is seen. Methods that act on one
 * expression take its id from viewModel.CurQueryExp, so that must be set before delete, the status
 * checks, the full-name lookup or save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Guid;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.Controller
{
    public class QueryExpController : ControlBase, IQueryExpController
    {
        /// <summary>
        /// 条件类型服务
        /// </summary>
        private readonly IQueryExpService queryExpService;

        /// <summary>
        /// 分类服务
        /// </summary>
        private readonly IAMCatalogService catalogService;

        /// <summary>
        /// 规则服务
        /// </summary>
        private readonly IRuleService ruleService;

        /// <summary>
        /// 业务逻辑层接口
        /// </summary>
        private IQueryExpViewModel viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryExpController"/> class.
        /// </summary>
        public QueryExpController()
            : base()
        {
            // The controller creates its own view model and service proxies instead of receiving
            // them, so each instance works on separate state.
            viewModel = new QueryExpViewModel();
            this.queryExpService = new QueryExpService();
            this.catalogService = new AMCatalogService();
            this.ruleService = new RuleService();
        }

        /// <summary>
        /// 获取视图管理层接口
        /// </summary>
        public IQueryExpViewModel ViewModel
        {
            get { return viewModel; }
        }

        /// <summary>
        /// 获取对应Key的值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetValueByKey(string str, string key)
        {
            // Start is the index just past the opening tag: for str "<a>xyz</a>" and key "a",
            // IndexOf gives 0, plus key length 1, plus 2 for the brackets, gives 3.
            int startResult = str.IndexOf("<" + key + ">") + key.Length + 2;
            // With the closing tag at index 6 the length is 3 and "xyz" is returned; a missing
            // closing tag makes IndexOf return -1 and the length negative.
            int length = str.IndexOf("</" + key + ">") - startResult;
            // A zero or negative length, as for an empty element "<a></a>" or a missing closing
            // tag, yields an empty string.
            if (length > 0)
            {
                return str.Substring(startResult, length);
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取条件表达式
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string[] GetQueryCons(string str)
        {
            // For "<queryCons><queryCon>A</queryCon><queryCon>B</queryCon></queryCons>" this
            // yields the inner text, removing the opening tags leaves "A</queryCon>B</queryCon>",
            // and the split below gives ["A", "B"].
            string strResult = GetValueByKey(str, "queryCons");
            //去掉开头的
            strResult = strResult.Replace("<queryCon>", string.Empty);
            // RemoveEmptyEntries drops the empty piece after the last closing tag; with no
            // queryCons element the result is an empty array.
            return strResult.Split(new string[] { "</queryCon>" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// 取得所有星空条件分类列表
        /// </summary>
        public void GetQueryExpCatalogList()
        {
            // Stores the list on the view model instead of returning it; this overload always asks
            // for the QueryExp catalog type.
            viewModel.QueryExpCatalogList = this.catalogService.GetCatalogList(CatalogType.QueryExp);
        }

        /// <summary>
        /// 取得所有星空条件分类列表
        /// </summary>
        public void GetQueryExpCatalogList(CatalogType catalogType)
        {
            viewModel.QueryExpCatalogList = this.catalogService.GetCatalogList(catalogType);
        }

        /// <summary>
        /// 获取条件类型列表
        /// </summary>
        public void GetQueryExpList()
        {
            viewModel.QueryExpList = this.queryExpService.GetQueryExpList();
        }

        /// <summary>
        /// 获取条件类型列表（不包含星空条件）
        /// </summary>
        public void GetQueryExpListWithoutQueryExp()
        {
            viewModel.QueryExpList = this.queryExpService.GetQueryExpListWithoutQueryExp();
        }

        /// <summary>
        /// 获取条件类型列表
        /// </summary>
        /// <param name="catalogType"></param>
        public void GetQueryExpList(CatalogType catalogType)
        {
            viewModel.QueryExpList = this.queryExpService.GetQueryExpList(catalogType);
        }

        /// <summary>
        /// 根据ID获取条件列表
        /// </summary>
        /// <param name="catalogId"></param>
        public IBusinessDataSetObject<QueryExp> GetQueryExpListByCatalogId(string catalogId)
        {
            // Unlike the Get*List methods above, this and the next method return the list and
            // leave the view model untouched.
            return this.queryExpService.GetQueryExpListByCatalogId(catalogId);
        }

        /// <summary>
        /// 根据ID获取条件列表（不包含星空条件）
        /// </summary>
        /// <param name="catalogId"></param>
        public IBusinessDataSetObject<QueryExp> GetQueryExpListByCatalogIdWithoutQueryExp(string catalogId)
        {
            return this.queryExpService.GetQueryExpListByCatalogIdWithoutQueryExp(catalogId);
        }

        /// <summary>
        /// 根据ExpId取得表达式
        /// </summary>
        /// <param name="queryExp"></param>
        public void GetExpByQueryExp(QueryExp queryExp)
        {
            // Fills the given object's expression text in place, passing both its id and its
            // queryExpLobId to the service.
            queryExp.queryExp = this.queryExpService.GetExpByExpIdOrExpLobId(queryExp.queryExpId, queryExp.queryExpLobId);
        }

        /// <summary>
        /// 删除条件
        /// </summary>
        public bool DeleteQueryExp()
        {
            // Reads the id of the current expression, which must be set before this call and
            // before the three checks below.
            return this.queryExpService.DeleteQueryExp(this.viewModel.CurQueryExp.queryExpId);
        }

        /// <summary>
        /// 判断是否已经被下发
        /// </summary>
        public bool IsAlreadyDownQueryExp()
        {
            return this.queryExpService.IsAlreadyDownQueryExp(this.viewModel.CurQueryExp.queryExpId);
        }

        /// <summary>
        /// 判断是否已经被挂接的条件
        /// </summary>
        public bool IsSitedQueryExp()
        {
            return this.queryExpService.IsSitedQueryExp(this.viewModel.CurQueryExp.queryExpId);
        }

        /// <summary>
        /// 获取条件全名
        /// </summary>
        /// <returns></returns>
        public string GetQueryExpFullName()
        {
            return this.queryExpService.GetQueryExpFullName(this.viewModel.CurQueryExp.queryExpId);
        }

        /// <summary>
        /// 读取业务逻辑层业务对象.
        /// </summary>
        /// <param name="onComplete">OnComplete 的实例.</param>
        public override void LoadBusinessObject(OnComplete onComplete)
        {
        }

        /// <summary>
        /// 设置条件列表点选时的数据
        /// </summary>
        public void SetQueryExpList()
        {
            // Both lists are replaced on every call, so rows from a previously selected expression
            // never carry over, even when the new expression text is empty.
            viewModel.CurQueryExpItemList = new BusinessDataSetObject<QueryExpItem>();
            viewModel.CompanyList = new BusinessDataSetObject<Company>();

            if (!string.IsNullOrEmpty(viewModel.CurQueryExp.queryExp))
            {
                string express = viewModel.CurQueryExp.queryExp;
                // Only the exact text "1" counts as audit-confirmed; a missing tag gives an empty
                // string and so false.
                viewModel.IsAuditConfirm = GetValueByKey(express, "isAuditConfirm") == "1";
                if (!viewModel.IsAuditConfirm)
                {
                    // Outside audit-confirm mode all six date tags must be present, hold integers
                    // short.Parse accepts and form valid dates, because each value goes straight
                    // into the DateTime constructor.
                    int beginTimeYear = short.Parse(GetValueByKey(express, "beginTimeYear"));
                    int beginTimeMonth = short.Parse(GetValueByKey(express, "beginTimeMonth"));
                    int beginTimeDay = short.Parse(GetValueByKey(express, "beginTimeDay"));
                    int endTimeYear = short.Parse(GetValueByKey(express, "endTimeYear"));
                    int endTimeMonth = short.Parse(GetValueByKey(express, "endTimeMonth"));
                    int endTimeDay = short.Parse(GetValueByKey(express, "endTimeDay"));
                    // BeginTime and EndTime are assigned only on this branch, so an
                    // audit-confirmed expression leaves their earlier values in place.
                    viewModel.BeginTime = new DateTime(beginTimeYear, beginTimeMonth, beginTimeDay);
                    viewModel.EndTime = new DateTime(endTimeYear, endTimeMonth, endTimeDay);
                }

                string[] queryCons = GetQueryCons(express);

                foreach (string strQueryCon in queryCons)
                {
                    QueryExpItem queryExpItem = new QueryExpItem();
                    // The split stripped the wrapping tags, so each item gets them back and holds
                    // a complete "<queryCon>...</queryCon>" fragment.
                    queryExpItem.queryExp = "<queryCon>" + strQueryCon + "</queryCon>";
                    viewModel.CurQueryExpItemList.list.Add(queryExpItem);
                }
            }
        }

        /// <summary>
        /// 存盘.
        /// </summary>
        public override void SaveBusinessObject()
        {
            if (this.viewModel.CurrentOperator == OperatorType.New)
            {
                // A new record gets state 4 and a fresh id before the service call, so the id is
                // already on the object being saved; any other operator is treated as an edit and
                // marked 8.
                viewModel.CurQueryExp.bod.state = 4;

                viewModel.CurQueryExp.queryExpId = GuidMaker.NewGuid();
            }
            else
            {
                viewModel.CurQueryExp.bod.state = 8;
            }

            this.queryExpService.SaveQueryExp(this.viewModel.CurQueryExp);
        }

        /// <summary>
        /// 校验公式 
        /// </summary>
        /// <param name="express"></param>
        public bool CheckFormulaIsOk(string express)
        {
            // Any non-empty text from the rule service means the formula was rejected; the user
            // sees a fixed prompt, not the returned text.
            string result = this.ruleService.CheckFormula(express, 2);
            if (result.Length > 0)
            {
                Dialogs.Prompt("凭证查询条件不正确!", null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取来往类型列表
        /// </summary>
        public void GetGldxlxList()
        {
            viewModel.gldxlxList = this.queryExpService.GetGldxlxList();
        }

        /// <summary>
        /// 转换为公司列表
        /// </summary>
        /// <param name="compayCodes"></param>
        private void SetCompanyList(string compayCodes)
        {
            // Appends one Company row per comma-separated code; empty segments are skipped, so
            // "a,,b" gives two rows.
            string[] companyIds = compayCodes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            //公司.
            foreach (string companyId in companyIds)
            {
                Company company = new Company();
                company.companyId = companyId;
                viewModel.CompanyList.list.Add(company);
            }
        }
    }
}
