using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.External;
using static PrileVex.AM.Rule.View.RuleEditView;
using PrileVex.AM.Rule.View;

namespace PrileVex.AM.Rule.Controller.Interface
{
    /// <summary>
    /// Top-level controller of the rule list. It exposes the controllers for check conditions and
    /// expressions that it coordinates.
    /// </summary>
    public interface IRuleController : IControlBase
    {
        /// <summary>
        /// 规则列表界面的ViewModel
        /// </summary>
        IRuleViewModel ViewModel { get; set; }


        /// <summary>
        /// 核查条件界面的Controller
        /// </summary>
        IVerifyController VerifyController { get; set; }

        /// <summary>
        /// 核查表达式界面的Controller
        /// </summary>
        IExpController ExpController { get; set; }

        /// <summary>
        /// 加载规则列表
        /// </summary>
        /// <param name="catalogId"></param>
        void LoadRuleList(string catalogId);
        /// <summary>
        /// Overload that loads rules starting from a tree node rather than from a catalog id.
        /// </summary>
        void LoadRuleList(TreeNodeInfo rootNode);

        /// <summary>
        /// 增加规则
        /// </summary>
        /// <param name="ruleCatalog">规则归档</param>
        /// <param name="ruleAddCompleted"></param>
        void AddRule(RuleCatalog ruleCatalog, OnComplete ruleAddCompleted);

        /// <summary>
        /// 查看规则
        /// </summary>
        /// <param name="ruleID"></param>
        void SeeRule(string ruleID);

        /// <summary>
        /// 修改相关信息
        /// </summary>
        /// <param name="rule"></param>
        void ModifyRule(Models.Rule.Rule rule,int mode);
        /// <summary>
        /// Overload that also chooses the editor window mode; mode is an int whose values are
        /// defined by the implementation.
        /// </summary>
        void ModifyRule(Models.Rule.Rule rule, int mode,RuleEditViewWindowType windowType);

        /// <summary>
        /// 删除规则
        /// </summary>
        /// <param name="rule"></param>
        void DeleteRule(Models.Rule.Rule rule);

        /// <summary>
        /// 另存为规则
        /// </summary>
        /// <param name="rule"></param>
        void SaveAsRule(RuleCatalog ruleCatalog, Models.Rule.Rule rule, OnComplete completed);

        /// <summary>
        /// 应用审核指标配置置灰修改的内容
        /// </summary>
        void ApplyChange();

        /// <summary>
        /// 启用规则
        /// </summary>
        /// <param name="rule"></param>
        void StartRule(Models.Rule.Rule rule);

        /// <summary>
        /// 停用规则
        /// </summary>
        /// <param name="rule"></param>
        void StopRule(Models.Rule.Rule rule);

        /// <summary>
        /// 规则下发
        /// </summary>
        /// <param name="rule"></param>
        void DownRule(Models.Rule.Rule rule);

        /// <summary>
        /// 查询规则
        /// </summary>
        /// <param name="ruleQuery"></param>
        void QueryRule(RuleQuery ruleQuery);

        /// <summary>
        /// 修改指标
        /// </summary>
        /// <param name="reference"></param>
        void ModifyReference(Models.Rule.Reference reference);
        /// <summary>
        /// 是否可以删除核查条件
        /// </summary>
        bool CanDeleteRuleVerify(string ruleVerifyId);

        /// <summary>
        /// 将选中数据中心下的规则加载到TreeView中
        /// </summary>
        /// <param name="serverUrl"></param>
        void LoadDataCenterRuleTree(string serverUrl);       

        /// <summary>
        /// Loads the audit tree.
        /// </summary>
        void GetAuditTree();

        /// <summary>
        /// 获取规则详细信息,用于规则下发
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        Models.Rule.Rule GetRuleDetail(Models.Rule.Rule rule);
        /// <summary>
        /// Overload that reads rule details from the data center at serverUrl.
        /// </summary>
        Models.Rule.Rule GetRuleDetail(string serverUrl, Models.Rule.Rule rule);

        /// <summary>
        /// 新规则编号检查
        /// </summary>
        /// <returns>新规则编号</returns>
        string NewRuleNO();

        /// <summary>
        /// Produce the rule number and rule name used when a rule is copied.
        /// </summary>
        string RuleNOForCopy(string inputRuleNO);
        string RuleNameForCopy(string ruleName);

        /// <summary>
        /// Tells whether the given rule may be modified.
        /// </summary>
        bool CanModifyRule(Models.Rule.Rule rule); 

        /// <summary>
        ///1-规则编号不能重复，2-规则名称不能重复
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        int ValidateRuleNOAndName(Models.Rule.Rule rule);

        /// <summary>
        /// 获取所有的数据中心列表
        /// </summary>
        /// <returns></returns>
        IBusinessDataSetObject<DataCenter> GetDataCenterList(bool includeAllFlag);

        /// <summary>
        /// 进行第二次查询
        /// </summary>
        /// <param name="queryRule"></param>
        void SecondeQueryRule(RuleQuery queryRule);
        /// <summary>
        /// 点击对象目录中的引用保存规则
        /// 先保存，在将当前归档下存在的规则至于flase
        /// </summary>
        /// <param name="theRule"></param>
        Models.Rule.Rule SaveReferRule(RuleCatalog ruleCatalog,Models.Rule.Rule theRule);
        /// <summary>
        /// 点击二级数据引用保存规则
        /// 先保存，在将当前归档下存在的规则置位false
        /// </summary>
        /// <param name="ruleCatalog"></param>
        /// <param name="ruleList"></param>
        IBusinessDataSetObject<Models.Rule.Rule> SaveRefRule(RuleCatalog ruleCatalog, IBusinessDataSetObject<Models.Rule.Rule> ruleList);
        /// <summary>
        /// Finds the catalog tree node that holds the given rule.
        /// </summary>
        TreeNodeInfo GetCatalogTreeNodeInfoByRule(Models.Rule.Rule rule);

        /// <summary>
        /// 递归获得规则列表的明细信息
        /// </summary>
        /// <param name="rules"></param>
        /// <returns></returns>
        List<Models.Rule.Rule> GetRuleDetailByRuleList(List<Models.Rule.Rule> rules);

        /// <summary>
        /// ModifyRule overloads that take callbacks; the three-argument one has a separate callback
        /// for a change of catalog.
        /// </summary>
        void ModifyRule(Models.Rule.Rule rule, OnComplete completeEvent);
        string GetCatalogNameById(string catalogId);
        void ModifyRule(Models.Rule.Rule rule, OnComplete catalogChangedEvent, OnComplete completeEvent);

        /// <summary>
        /// 获取数据引用列表
        /// </summary>
        /// <returns></returns>
        IBusinessDataSetObject<ReferenceValue> GetReferenceValueList(Models.Rule.Reference reference);
        /// <summary>
        /// Disable takes a rule object while Enable takes only an id.
        /// </summary>
        void DisableRule(Models.Rule.Rule rule);
        void EnableRule(string ruleId);      
        /// <summary>
        /// Two conversion or check operations reported as bool.
        /// </summary>
        bool CastBillQueryData();
        bool CastCatalogLevel();
    }
}
