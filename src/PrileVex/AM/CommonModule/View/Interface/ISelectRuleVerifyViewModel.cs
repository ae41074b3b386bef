using System.Collections.Generic;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.CommonModule.View.Interface
{
    /// <summary>
    /// 选择稽核方法对话框的状态
    /// </summary>
    public interface ISelectRuleVerifyViewModel : IViewModelBase
    {
        /// <summary>
        /// 已选的稽核方法
        /// </summary>
        IBusinessDataSetObject<RuleVerify> SelectedRuleVerify { get; }

        /// <summary>
        /// 调用方已选稽核方法的副本，对话框在其上勾选
        /// </summary>
        IBusinessDataSetObject<RuleVerify> SelectedRuleVerifyBak { get; set; }

        /// <summary>
        /// 已选的稽核方法，以 verifyId 为键
        /// </summary>
        Dictionary<string, RuleVerify> SelectVerifyDictionary { get; }

        /// <summary>
        /// 稽核方法树的顶级节点
        /// </summary>
        IBusinessDataSetObject<AMTreeNodeInfo> RuleVerifyAMTreeNodeInfoList { get; set; }
    }
}
