/*
 * View model contract for picking audit rules: it holds a tree of nodes, the set of selected
 * RuleVerify entities, and two ID lists kept alongside, one of selected and one of unselectable
 * verify IDs.
 */
using System.Collections.Generic;

using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;

using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface ISelectRuleVerifyViewModel : IViewModelBase
    {
        #region properties
        IBusinessDataSetObject<TreeNodeInfo> RuleVerifyTree { get; set; }

        IBusinessDataSetObject< RuleVerify> SelectedRuleVerify { get; set; }

        List<string> SelectedVerifyID { get; set; }

        List<string> UnableSelectedVerifyID { get; set; }
        #endregion
    }
}
