/*
 * Rule verify view contract: it shares an IRuleViewModel and carries an IsClickOk flag and a
 * RuleVerifyViewWindowType.
 */
using PrileVex.Portal.Common.UnityModel.View;
using static PrileVex.AM.Rule.View.RuleVerifyView;
namespace PrileVex.AM.Rule.View.Interface
{
    public interface IRuleVerifyView : IViewBase
    {
        IRuleViewModel ViewModel { get; set; }
        bool IsClickOk { get; set; }

        RuleVerifyViewWindowType WindowType { get; set; }
    }
}
