/*
 * Dialog contract for a subordinate data-center rule view, opened with a rule controller and a
 * handler for its closed event.
 */
using System;
using Telerik.Windows.Controls;
using PrileVex.AM.Rule.Controller.Interface;

namespace PrileVex.AM.Rule.View.Interface
{
    /// <summary>
    /// 下级数据中心规则视图接口
    /// </summary>
    public interface ISecondDataCenterRuleView
    {
        void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController);
    }
}
