/*
 * Holds the state of the rule design screen: the audit tree, rule, verification and expression
 * lists, the node, catalog, rule and expression being viewed or edited, the editor's reference and
 * scheme catalogs, and query expressions. Nearly every member is a plain auto-property that other
 * code fills and reads, so the class holds shared state rather than computing it. The constructor
 * creates only some collections, and two read-only flags are worked out from the system context on
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.External;
using PrileVex.AM.Models.Project;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.Portal.Services.AppServices;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View
{
    /// <summary>
    /// 规则设计
    /// </summary>
    public class RuleViewModel : ViewModelBase, IRuleViewModel
    {

        /// <summary>
        /// Only AuditTree, LoadedDetailRuleID, RuleRelatingInfoLoaded, DataCenterList,
        /// RefApplyRangeList, RefReferenceList, RefQuerySchemeList and CurDataCenterRuleList start
        /// as empty collections. TreeNodeInfoList, RuleList, VerifyList, AskDataList, the catalog
        /// lists and the other list properties stay null until assigned, so code that reads them
        /// must handle null.
        /// </summary>
        public RuleViewModel()
        {
            AuditTree = new BusinessDataSetObject<TreeNodeInfo>();
            LoadedDetailRuleID = new List<string>();
            RuleRelatingInfoLoaded = new Dictionary<string, Models.Rule.Rule>();
            DataCenterList = new BusinessDataSetObject<DataCenter>();
            RefApplyRangeList = new BusinessDataSetObject<ApplyRange>();
            RefReferenceList = new BusinessDataSetObject<Models.Rule.Reference>();
            RefQuerySchemeList = new BusinessDataSetObject<QueryScheme>();
            CurDataCenterRuleList = new BusinessDataSetObject<Models.Rule.Rule>();
            // Visible is the zero value of Visibility, so this matches the value the property
            // would have without the assignment.
            isSecondVisible = Visibility.Visible;
        }

        #region IRuleViewModle接口属性实现
        public IBusinessDataSetObject<TreeNodeInfo> TreeNodeInfoList 
        {
            get;
            set;
        }

        public IBusinessDataSetObject<Models.Rule.Rule> RuleList
        {
            get;
            set;
        }

        public IBusinessDataSetObject<RuleVerify> VerifyList
        {
            get;
            set;
        }

        public IBusinessDataSetObject<RuleVerify> CheckedVerifyList
        {
            get;
            set;
        }

        public IBusinessDataSetObject<Expression> ExpressionList
        {
            get;
            set;
        }

        /// <summary>
        /// Like the other properties here, this is an auto-property, so its setter raises no
        /// property-change notification of its own.
        /// </summary>
        public TreeNodeInfo CurrentTreeNodeInfo
        {
            get;
            set;
        }

        /// <summary>
        /// The Temp properties are separate slots. Assigning one leaves its Current counterpart
        /// unchanged, because nothing links them.
        /// </summary>
        public TreeNodeInfo TempCurrentTreeNodeInfo
        {
            get;
            set;
         }

        public RuleCatalog CurrentTreeNodeCatalog
        {
            get;
            set;
        }

        public RuleCatalog TempCurrentTreeNodeCatalog
        {
            get;set;
        }

        public Models.Rule.Rule CurrentTreeNodeRule
        {
            get;
            set;
        }

        public Models.Rule.Rule CurrentEditRule
        {
            get;
            set;
        }

        

        public RuleVerify CurrentEditRuleVerify
        {
            get;
            set;
        }

        public Expression CurrentEditExpression
        {
            get;
            set;
        }

        public RuleVerify CurrentTreeNodeRuleVerify
        {
            get;
            set;
        }

        public RuleVerify TempCurrentTreeNodeRuleVerify
        {
            get ;
            set ;
        }

        public AskData CurrentVerifyAskData
        {
            get;
            set;
        }

        public ExpressionItem CurrentExpressionItem
        {
            get;
            set;
        }

        
        public IBusinessDataSetObject<ExpressionItem> CurrentExpressionItemList
        {
            get;
            set;
        }

        public ExpAnalyseItem CurrentExpAnalyseItem
        {
            get;
            set;
        }

        public IBusinessDataSetObject<TreeNodeInfo> AuditTree
        {
            get;
            set;
        }

        /// <summary>
        /// Starts empty. Calling Add with a key that is already present throws, while assigning
        /// through the indexer replaces the entry.
        /// </summary>
        public Dictionary<string, Models.Rule.Rule> RuleRelatingInfoLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// A List allows the same ID twice, and Contains checks it by a linear scan.
        /// </summary>
        public List<string> LoadedDetailRuleID
        {
            get;
            set;
        }

        public IBusinessDataSetObject<DataCenter> DataCenterList 
        {
            get;
            set;
        }


        public IBusinessDataSetObject<AskData> AskDataList 
        {
            get;
            set;
        }


        public IBusinessDataSetObject<Models.Rule.Rule> RuleQueryResultList 
        {
            get;
            set;
        }

        public System.Windows.Visibility isSecondVisible 
        {
            get;
            set;
        }

        //判断当前权限是否为上级单位
        public bool IsTopDataCenter 
        {
            // The value is not cached: each read queries SystemContextProxy again.
            get
            {
                //获取是否为上级 --判断权限-上级权限（全盘义务）
                return SystemContextProxy.Instance.IsFirstDataCenter;
            }
        }

        //判断分享按钮是否显示
        public bool IsShareVisible
        {

            get
            {
                // string.Equals is ordinal and case-sensitive, and it returns false rather than
                // throwing when the unit code is null. For example, the first data center gets
                // false whatever its code. A lower-level unit with code "MAIN" gets true, and one
                // with "main" gets false.
                return !SystemContextProxy.Instance.IsFirstDataCenter && "MAIN".Equals(AppServices.Instance.SystemContext.GetUnitCode());
            }
        }

        /// <summary>
        /// Defaults to false; nothing in this class sets it.
        /// </summary>
        public bool IsViewReadOnly { get; set; }

        //当前权限下数据中心
        public DataCenter CurDataCenter { get; set; }

        /// <summary>
        /// Starts null, unlike CurDataCenterRuleList, which the constructor creates.
        /// </summary>
        public IBusinessDataSetObject<TreeNodeInfo> CurDataCenterTreeNodeInfo { get; set; }

        public IBusinessDataSetObject<Models.Rule.Rule> CurDataCenterRuleList { get; set; }

        #region 规则设计-编辑界面的引用
        public ReferenceCatalog RefReferenceCatalog 
        {
            get;
            set;
        }

        public SchemeCatalog RefSchemeCatalog 
        {
            get;
            set;
        }

        public IBusinessDataSetObject<AbstractCatalog> ReferenceCatalogList 
        {
            get;
            set;
        }

        public IBusinessDataSetObject<AbstractCatalog> SchemeCatalogList 
        {
            get;
            set;
        }

        public IBusinessDataSetObject<Models.Rule.Reference> RefReferenceList 
        {
            get;
            set;
        }

        public IBusinessDataSetObject<QueryScheme> RefQuerySchemeList 
        {
            get;
            set;
        }

        public IBusinessDataSetObject<ApplyRange> RefApplyRangeList 
        {
            get;
            set;
        }
        #endregion

        #region 查询数据

        public QueryExp queryExp 
        {
            get;
            set;
        }

        #endregion

        #region 盘查数据相关

        public ListCheckQueryExp CurListCheckQueryExp 
        {
            get;
            set;
        }

        #endregion

        #endregion

    }
}
