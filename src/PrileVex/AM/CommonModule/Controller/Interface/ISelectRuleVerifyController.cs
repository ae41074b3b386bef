/*
 * Contract for the controller of the verify-method selection dialog. It exposes the dialog's view
 * model and receives the starting selected and read-only selected lists through Init.
 */
using PrileVex.AM.CommonModule.View.Interface;
using PrileVex.AM.Models.Rule;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.CommonModule.Controller.Interface
{
    /// <summary>
    /// 选择稽核方法对话框的控制器
    /// </summary>
    public interface ISelectRuleVerifyController : IControlBase
    {
        ISelectRuleVerifyViewModel ViewModel { get; }

        /// <summary>
        /// 以已选和只读已选的稽核方法开始勾选
        /// </summary>
        void Init(IBusinessDataSetObject<RuleVerify> selectedRuleVerify, IBusinessDataSetObject<RuleVerify> readOnlySelectedRuleVerify);
    }
}
