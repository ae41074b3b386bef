/*
 * Rule edit view contract: it shares an IRuleViewModel and carries an IsClickOk flag and a
 * RuleEditViewWindowType.
 */
using PrileVex.Portal.Common.UnityModel.View;
using static PrileVex.AM.Rule.View.RuleEditView;
namespace PrileVex.AM.Rule.View.Interface
{
    public interface IRuleEditView : IViewBase
    {
        IRuleViewModel ViewModel { get; set; }
        bool IsClickOk { get; set; }

        RuleEditViewWindowType WindowType { get; set; }
    }
}
