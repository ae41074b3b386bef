/*
 * Contract for a dialog that chooses one audit method. The ShowDialog overloads differ in where
 * the methods come from, and each takes the window's closed handler.
 */
using System;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;
using Telerik.Windows.Controls;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.CommonModule.View.Interface
{
    /// <summary>
    /// 选择一个稽核方法的对话框；确定后在关闭事件中取所选的稽核方法
    /// </summary>
    public interface ISelectSingleRuleVerifyView
    {
        void ShowDialog(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<Rule> ruleList,
            IBusinessDataSetObject<RuleVerify> ruleVerifyList, EventHandler<WindowClosedEventArgs> window_Closed);

        /// <summary>
        /// 缓存中的全部稽核方法
        /// </summary>
        void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed);

        /// <summary>
        /// 缓存中该结果类型的稽核方法
        /// </summary>
        void ShowDialog(int expType, EventHandler<WindowClosedEventArgs> window_Closed);

        /// <summary>
        /// Takes only audit methods, with no catalog or rule lists.
        /// </summary>
        void ShowDialog(IBusinessDataSetObject<RuleVerify> ruleVerifyList, EventHandler<WindowClosedEventArgs> window_Closed);

        /// <summary>
        /// 已下发的稽核方法
        /// </summary>
        void ShowDialogHadDown(EventHandler<WindowClosedEventArgs> window_Closed);

        /// <summary>
        /// Takes the same three lists as the first overload but no closed handler.
        /// </summary>
        void LoadRuleVerifyTree(IBusinessDataSetObject<RuleCatalog> ruleCatalogList, IBusinessDataSetObject<Rule> ruleList, IBusinessDataSetObject<RuleVerify> ruleVerifyList);
    }
}
