/*
 * Expression editor view contract: it shares an IRuleViewModel and carries an IsClickOk flag and
 * the ExpEditorViewWindowType it runs in.
 */
using PrileVex.Portal.Common.UnityModel.View;
using static PrileVex.AM.Rule.View.ExpEditorView;
namespace PrileVex.AM.Rule.View.Interface
{
    public interface IExpEditorView : IViewBase
    {
        IRuleViewModel ViewModel { get; set; }
        bool IsClickOk { get; set; }

        ExpEditorViewWindowType WindowType { get; set; }
    }
}
