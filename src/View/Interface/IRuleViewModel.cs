using Telerik.Windows.Controls;
using System.Windows;
using System.Collections.Generic;

using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.External;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Rule.Controller.Interface;

using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.Project;

namespace PrileVex.AM.Rule.View.Interface
{
    /// <summary>
    /// Contract for the rule manager's main view model. Catalog, rule, audit check, expression,
    /// data center and reference lookup state all live here. Setting CurrentTreeNodeInfo or
    /// CurrentTreeNodeCatalog is documented to clear the current edited rule, audit check and
    /// queried value. Any selection that must survive a switch between projects and other catalogs,
    /// or a restore from the recycle bin, has to be parked in the Temp* properties before the
    /// current value changes.
    /// </summary>
    public interface IRuleViewModel : IViewModelBase
    {
        #region properties

        #region BusinessDataSetObject
        /// <summary>
        /// 目录在数据库中的缓存
        /// </summary>
        IBusinessDataSetObject<TreeNodeInfo> TreeNodeInfoList { get; set; }
        /// <summary>
        /// 目录树下的规则列表
        /// </summary>
        IBusinessDataSetObject<Models.Rule.Rule> RuleList { get; set; }
        /// <summary>
        /// 审核规则树，该列表中的实体为数据库中的审核规则对象
        /// </summary>
        IBusinessDataSetObject<RuleVerify> VerifyList { get; set; }
        /// <summary>
        /// 审核规则树，该列表中的实体为数据库中的审核规则对象，如果审核规则被选中，则该列表中存在该审核规则
        /// </summary>
        IBusinessDataSetObject<RuleVerify> CheckedVerifyList { get; set; }
        /// <summary>
        /// 表达式树，该列表中的实体为数据库中的表达式对象，如果规则被选中，则该列表中存在该规则
        /// </summary>
        IBusinessDataSetObject<Expression> ExpressionList { get; set; }

        #endregion

        #region CurrentEntityObject

        /// <summary>
        /// 改变值时将当前因此规则、审核规则和取值设置为空
        /// </summary>
        TreeNodeInfo CurrentTreeNodeInfo { get; set; }
        /// <summary>
        /// 为项目及其他目录的切换将目录存储为临时值
        /// </summary>
        TreeNodeInfo TempCurrentTreeNodeInfo { get; set; }
        /// <summary>
        /// 当前选中目录树中选中的节点，改变值时将当前编辑规则、审核规则和取值设置为空
        /// </summary>
        RuleCatalog CurrentTreeNodeCatalog { get; set; }
        /// <summary>
        /// 从回收站还原时保存为临时值
        /// </summary>
        RuleCatalog TempCurrentTreeNodeCatalog { get; set; }
        /// <summary>
        /// 当前选中目录树中选中的节点
        /// </summary>
        Models.Rule.Rule CurrentTreeNodeRule { get; set; }
        /// <summary>
        /// 目录内规则编辑状态时，编辑中的规则
        /// </summary>
        Models.Rule.Rule CurrentEditRule { get; set; }
        /// <summary>
        /// 目录内规则编辑状态时，编辑中的规则
        /// </summary>
        RuleVerify CurrentEditRuleVerify { get; set; }
        /// <summary>
        /// 当前的审核规则运行结果中的取数
        /// </summary>
        AskData CurrentVerifyAskData { get; set; }
        /// <summary>
        /// 目录内规则编辑状态时，编辑中的规则
        /// </summary>
        Expression CurrentEditExpression { get; set; }
        /// <summary>
        /// 当前选中的审核规则
        /// </summary>
        RuleVerify CurrentTreeNodeRuleVerify { get; set; }
        /// <summary>
        /// 为项目及其他目录的切换将目录内默认当前审核规则存储为临时值
        /// </summary>
        RuleVerify TempCurrentTreeNodeRuleVerify { get; set; }
        /// <summary>
        /// 当前的取值条件
        /// </summary>
        ExpressionItem CurrentExpressionItem { get; set; }
        /// <summary>
        /// 当前取值条件的下级集合
        /// </summary>
        IBusinessDataSetObject<ExpressionItem> CurrentExpressionItemList { get; set; }
        /// <summary>
        /// 编辑中的末级条件取值
        /// </summary>
        ExpAnalyseItem CurrentExpAnalyseItem { get; set; }
        /// <summary>
        /// 稽核树
        /// </summary>
        IBusinessDataSetObject<TreeNodeInfo> AuditTree { get; set; }
        /// <summary>
        /// 加载过的关联规则项
        /// </summary>
        Dictionary<string, Models.Rule.Rule> RuleRelatingInfoLoaded { get; set; }
        /// <summary>
        /// 已加载详单其他设置的ID
        /// </summary>
        List<string> LoadedDetailRuleID { get; set; }
        
        /// <summary>
        /// 本系统可见数据中心列表
        /// </summary>
        IBusinessDataSetObject<DataCenter> DataCenterList { get; set; }

        /// <summary>
        /// 取值列表
        /// </summary>
        IBusinessDataSetObject<AskData> AskDataList { get; set; }

        /// <summary>
        /// 规则查询结果列表
        /// </summary>
        IBusinessDataSetObject<Models.Rule.Rule> RuleQueryResultList { get; set; }

        /// <summary>
        /// 控制下级数据中心视图是否显示
        /// </summary>
        Visibility isSecondVisible { get; set; }

        /// <summary>
        /// Get-only, so views can bind to it but cannot set it. Only the implementation decides
        /// whether the current data center is the top one.
        /// </summary>
        bool IsTopDataCenter { get; }

        /// <summary>
        /// 可研到其他数据中心统计规则才显示
        /// </summary>
        bool IsShareVisible { get; }

        /// <summary>
        /// 弹出编辑窗口的时候这两个属性用到,
        /// 防止编辑窗口关闭后修改树导致错误
        /// </summary>
        bool IsViewReadOnly { get; set; }

        #region 数据中心
        /// <summary>
        /// 当前选中的数据中心
        /// </summary>
        DataCenter CurDataCenter { get; set; }

        /// <summary>
        /// 数据中心规则树
        /// </summary>
        IBusinessDataSetObject<TreeNodeInfo> CurDataCenterTreeNodeInfo { get; set; }

        /// <summary>
        /// 数据中心规则树上的规则
        /// </summary>
        IBusinessDataSetObject<Models.Rule.Rule> CurDataCenterRuleList { get; set; }
        #endregion

        #region 选择引用字典对象
        /// <summary>
        /// 当前选中的引用字典目录
        /// </summary>
        ReferenceCatalog RefReferenceCatalog { get; set; }

        /// <summary>
        /// 引用字典目录列表
        /// </summary>
        IBusinessDataSetObject<AbstractCatalog> ReferenceCatalogList { get; set; }

        /// <summary>
        /// 当前选中的方案目录
        /// </summary>
        SchemeCatalog RefSchemeCatalog { get; set; }

        /// <summary>
        /// 适应范围下的方案目录集合
        /// </summary>
        IBusinessDataSetObject<AbstractCatalog> SchemeCatalogList { get; set; }

        /// <summary>
        /// 用于加载引用字典对象的适应范围集合
        /// </summary>
        IBusinessDataSetObject<ApplyRange> RefApplyRangeList { get; set; }

        /// <summary>
        /// 引用字典对象集合
        /// </summary>
        IBusinessDataSetObject<Models.Rule.Reference> RefReferenceList { get; set; }

        /// <summary>
        /// 方案目录下的方案列表
        /// </summary>
        IBusinessDataSetObject<QueryScheme> RefQuerySchemeList { get; set; }
        #endregion

        #region 查询条件
        /// <summary>
        /// 操作取值列表的查询条件
        /// </summary>
        QueryExp queryExp { get; set; }

        /// <summary>
        /// 当前选中的紧缺审核查询条件
        /// </summary>
        ListCheckQueryExp CurListCheckQueryExp { get; set; }
        #endregion 

        #endregion


        #endregion
    }
}
