/*
 * View model contract holding the TreeNodeInfo list that the batch-down screen works on.
 */
using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.CustomModels;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IBatchDownViewModel : IViewModelBase
    {
        IBusinessDataSetObject<TreeNodeInfo> TreeNodeInfoList { get; set; }
    }
}
