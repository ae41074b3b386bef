using PrileVex.Portal.Common.UnityModel.View;
using static PrileVex.AM.Rule.View.ExpEditorView;
namespace PrileVex.AM.Rule.View.Interface
{
    /// <summary>
    /// File and query expression editor view. WindowType selects the editor mode and IsClickOk
    /// records a confirmed close.
    /// </summary>
    public interface IExpFileEditView : IViewBase
    {
        IRuleViewModel ViewModel { get; set; }
        bool IsClickOk { get; set; }

        ExpEditorViewWindowType WindowType { get; set; }
    }
}
