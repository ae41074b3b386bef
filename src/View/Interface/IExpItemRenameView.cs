/*
 * View contract sharing an IRuleViewModel and exposing a settable IsClickOk flag.
 */
using PrileVex.Portal.Common.UnityModel.View;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IExpItemRenameView:IViewBase
    {
        IRuleViewModel ViewModel { get; set; }
        bool IsClickOk { get; set; }
    }
}
