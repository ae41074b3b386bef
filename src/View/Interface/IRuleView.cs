/*
 * View contract that only exposes the rule list screen's IRuleViewModel.
 */
using PrileVex.Portal.Common.UnityModel.View;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IRuleView : IViewBase
    {
        IRuleViewModel ViewModel { get; set; }
    }
}
