/*
 * View contract that exposes the batch-down screen's IBatchDownViewModel.
 */
using System.Windows;
using PrileVex.Portal.Common.UnityModel.View;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IBatchDownView : IViewBase
    {
        IBatchDownViewModel ViewModel { get; set; }
    }
}
