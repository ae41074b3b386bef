using System;
using PrileVex.AM.ServiceProxy.Helper;
using Telerik.Windows.Controls;

namespace PrileVex.AM.CommonModule.View.Interface
{
    /// <summary>
    /// 规则分类管理；有改动时窗口以 DialogResult 为 true 关闭
    /// </summary>
    public interface IRuleCatalogManageView
    {
        void ShowDialog(EventHandler<WindowClosedEventArgs> closed, CatalogType type);
    }
}
