/*
 * Contract for choosing a rule catalog: open it with ShowDialog and read SelectedCatalog once the
 * window closes.
 */
using System;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Helper;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.View.Interface
{
    /// <summary>
    /// 选择规则分类；确定时窗口以 DialogResult 为 true 关闭
    /// </summary>
    public interface ISelectRuleCatalogView
    {
        RuleCatalog SelectedCatalog { get; }

        void ShowDialog(EventHandler<WindowClosedEventArgs> closed, CatalogType type);
    }
}
