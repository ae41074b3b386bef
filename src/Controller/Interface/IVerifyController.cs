using System.Windows;
using System.Windows.Controls;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Rule.View;

namespace PrileVex.AM.Rule.Controller.Interface
{
    /// <summary>
    /// Controller for check conditions (RuleVerify) that belong to a rule, and for their ask-data
    /// conditions.
    /// </summary>
    public interface IVerifyController : IControlBase
    {
        /// <summary>
        /// 核查条件界面的ViewModel
        /// </summary>
        IRuleViewModel ViewModel { get; set; }

        /// <summary>
        /// Updates the current tree node with newNode, or removes it when isRemove is true.
        /// </summary>
        void UpdateOrRemoveCurrentTreeNode(TreeNodeInfo newNode, bool isRemove);

        /// <summary>
        /// Loads the check-condition list for the rule into the view, while GetRuleVerifyList below
        /// returns it.
        /// </summary>
        void LoadVerifyList(Models.Rule.Rule rule);

        IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(Models.Rule.Rule rule);

        /// <summary>
        /// 添加核查条件
        /// </summary>
        /// <param name="rule">当前规则</param>
        /// <param name="onComplete"></param>
        void AddRuleVerify(Models.Rule.Rule rule, OnComplete onComplete);

        /// <summary>
        /// 修改核查条件
        /// </summary>
        /// <param name="ruleVerify"></param>
        void ModifyRuleVerify(RuleVerify ruleVerify, OnComplete completeEvent);
        /// <summary>
        /// ModifyRuleVerify overloads: with no callback, with a callback, or with a window mode.
        /// </summary>
        void ModifyRuleVerify(RuleVerify ruleVerify);

        /// <summary>
        /// 查看核查条件
        /// </summary>
        /// <param name="ruleVerifyID"></param>
        void SeeRuleVerify(string ruleVerifyID);

        
        /// <summary>
        /// The windowType value chooses the mode in which the check-condition window opens.
        /// </summary>
        void ModifyRuleVerify(RuleVerify ruleVerify, View.RuleVerifyView.RuleVerifyViewWindowType windowType);
        /// <summary>
        /// 当前核查条件下存在核查表达式则不允许再删除核查条件
        /// </summary>
        /// <param name="ruleVerify"></param>
        void DeleteRuleVerify(RuleVerify ruleVerify);

        /// <summary>
        /// 另存为核查条件
        /// </summary>
        /// <param name="ruleVerify"></param>
        void SaveAsRuleVerify(Models.Rule.Rule rule, RuleVerify ruleVerify, OnComplete onComplete);

        /// <summary>
        /// 停用核查条件
        /// </summary>
        /// <param name="ruleVerifyList"></param>
        void StopRuleVerify(IBusinessDataSetObject<RuleVerify> ruleVerifyList);

        /// <summary>
        /// 启用核查条件
        /// </summary>
        /// <param name="ruleVerify"></param>
        void StartRuleVerify(RuleVerify ruleVerify);

        /// <summary>
        /// 核查条件下发
        /// </summary>
        /// <param name="ruleVerify"></param>
        void DownRuleVerify(RuleVerify ruleVerify);

        /// <summary>
        /// 添加询问数据条件
        /// </summary>
        void AddAskData();

        /// <summary>
        /// 修改询问数据条件
        /// </summary>
        /// <param name="verifyAskData"></param>
        void ModifyAskData(RuleVerify ruleVerify, AskData verifyAskData);

        /// <summary>
        /// 删除询问数据条件
        /// </summary>
        /// <param name="verifyAskData"></param>
        void DeleteAskData(RuleVerify ruleVerify, AskData verifyAskData);


        /// <summary>
        /// 取向询问数据值集合表
        /// </summary>
        /// <param name="ruleVerify"></param>
        /// <returns></returns>
        BusinessDataSetObject<VerifyValueSign> GetVerifyValueSignList(RuleVerify ruleVerify);

        /// <summary>
        /// 批量下发选中的核查条件
        /// </summary>
        /// <param name="verifyList"></param>
        void DownVerifyList(BusinessDataSetObject<RuleVerify> verifyList);

        
    }
}
