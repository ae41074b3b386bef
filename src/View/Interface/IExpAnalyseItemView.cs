/*
 * View contract exposing only a settable IsClickOk flag.
 */
using PrileVex.Portal.Common.UnityModel.View;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IExpAnalyseItemView : IViewBase
    {
        bool IsClickOk { get; set; }
    }
}
