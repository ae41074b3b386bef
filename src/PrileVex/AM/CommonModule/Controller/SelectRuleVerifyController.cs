/*
 * Fills the selection dialog's view model with the editable selection list and two lookups keyed
 * by verifyId. One lookup covers that list and the other covers the read-only selections.
 */
using System.Collections.Generic;
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.CommonModule.View.Interface;
using PrileVex.AM.Models.Rule;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 选择稽核方法对话框的控制器
    /// </summary>
    public class SelectRuleVerifyController : ControlBase, ISelectRuleVerifyController
    {
        private readonly SelectRuleVerifyViewModel viewModel = new SelectRuleVerifyViewModel();

        public ISelectRuleVerifyViewModel ViewModel
        {
            get { return this.viewModel; }
        }

        /// <summary>
        /// 勾选直接改在给出的已选列表上（不另复制），字典与该列表对应；只读已选的放入不可变字典
        /// </summary>
        public void Init(IBusinessDataSetObject<RuleVerify> selectedRuleVerify, IBusinessDataSetObject<RuleVerify> readOnlySelectedRuleVerify)
        {
            // A null selection becomes an empty list, so neither the lookup built next nor the
            // view model sees null.
            this.viewModel.SelectedRuleVerify = selectedRuleVerify ?? new BusinessDataSetObject<RuleVerify>();
            this.viewModel.SelectVerifyDictionary = ById(this.viewModel.SelectedRuleVerify);
            // A null read-only list yields an empty dictionary rather than null.
            this.viewModel.UnChangeSelectVerifyDictionary = ById(readOnlySelectedRuleVerify);
        }

        /// <summary>
        /// Null entries are skipped, and a repeated verifyId keeps the last one: two items with id
        /// "A" leave only the second in the map.
        /// </summary>
        private static Dictionary<string, RuleVerify> ById(IBusinessDataSetObject<RuleVerify> ruleVerifyList)
        {
            Dictionary<string, RuleVerify> dictionary = new Dictionary<string, RuleVerify>();
            if (ruleVerifyList != null)
            {
                foreach (RuleVerify ruleVerify in ruleVerifyList.list)
                {
                    if (ruleVerify != null)
                    {
                        dictionary[ruleVerify.verifyId] = ruleVerify;
                    }
                }
            }
            return dictionary;
        }
    }
}
