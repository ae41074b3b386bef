/*
 * Drives the reference editor. ModifyReference clones the reference and fills the shared view
 * model with apply ranges, companies and one ReferenceValueItem per value, then opens the edit
 * dialog. The dialog's buttons call AddReferenceValue, DeleteReferenceValue and SaveReference, all
 * of which use ViewModel, so ViewModel must be set before any of them runs. SaveReference rebuilds
 * the value list from the items, checks it with CheckReference and sends it to the rule service.
 * Only after OK does the dialog callback copy the name and values back to the caller's reference.
 * LoadReferenceList separately fills the catalogs and references offered for choosing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Reference.View;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Reference.Controller
{
    /// <summary>
    /// 参照项：修改与选择
    /// </summary>
    public class ReferenceController
    {
        private readonly IRuleService ruleService = new RuleService();
        private readonly IMiscService miscService = new MiscService();

        public ReferenceViewModel ViewModel { get; set; }

        /// <summary>
        /// 修改参照项；在副本上编辑，确定保存后写回原参照
        /// </summary>
        /// <param name="reference">参照，参照值已取出</param>
        /// <param name="onComplete">保存后以原参照回调，可为空</param>
        public void ModifyReference(Models.Rule.Reference reference, OnComplete onComplete)
        {
            // Editing a clone means Cancel leaves the caller's reference untouched; only the name
            // and value list are copied back after OK.
            Models.Rule.Reference editing = (Models.Rule.Reference)reference.Clone();
            if (editing.referenceValueList == null)
            {
                editing.referenceValueList = new BusinessDataSetObject<ReferenceValue>();
            }
            this.ViewModel.CurrentReference = editing;

            // The placeholder must come first, because ReferenceValueItem takes index 0 as "no
            // range" and stores choosing it as a null applyRange.
            ApplyRange noRange = new ApplyRange();
            noRange.rangeDes = "（无）";
            this.ViewModel.ApplyRangeList = new List<ApplyRange> { noRange };
            this.ViewModel.ApplyRangeList.AddRange(this.ruleService.GetApplyRangeList().list);

            // 本单位的公司，加上参照值里已有的其他公司
            List<Company> companies = this.miscService.GetCompanyListByCompanyCode().list.ToList();
            // Companies already used by a value but missing from the unit's list are added,
            // matched by companyId, so their check boxes still appear checked. For example, two
            // values that both use an outside company X add X to the list once.
            foreach (Company company in editing.referenceValueList.list.Where(v => v.companyList != null).SelectMany(v => v.companyList.list))
            {
                if (!companies.Any(c => c.companyId == company.companyId))
                {
                    companies.Add(company);
                }
            }
            this.ViewModel.CompanyList = companies;

            this.ViewModel.ValueItems.Clear();
            foreach (ReferenceValue value in editing.referenceValueList.list)
            {
                this.ViewModel.ValueItems.Add(new ReferenceValueItem(value, this.ViewModel.ApplyRangeList, companies));
            }

            ReferenceEditView view = new ReferenceEditView(this);
            // DialogResult is true only when OK was pressed and SaveReference returned no message,
            // so a cancelled or closed dialog copies nothing back.
            Dialogs.ShowModelDialog(view, "参照项", (sender, e) =>
            {
                if (e.DialogResult == true)
                {
                    reference.referenceName = editing.referenceName;
                    // The list object itself is handed over, so after this the caller's reference
                    // and the clone share the same value list.
                    reference.referenceValueList = editing.referenceValueList;
                    if (onComplete != null)
                    {
                        onComplete(reference);
                    }
                }
            }, null, new Size(560, 520));
        }

        /// <summary>
        /// 新增一个参照值
        /// </summary>
        public ReferenceValueItem AddReferenceValue()
        {
            ReferenceValue value = new ReferenceValue();
            // Marked New so the save treats it as an added value rather than an existing one.
            value.bod.state = BOState.New;
            ReferenceValueItem item = new ReferenceValueItem(value, this.ViewModel.ApplyRangeList, this.ViewModel.CompanyList);
            this.ViewModel.ValueItems.Add(item);
            return item;
        }

        public void DeleteReferenceValue(ReferenceValueItem item)
        {
            this.ViewModel.ValueItems.Remove(item);
        }

        /// <summary>
        /// 保存正在编辑的参照
        /// </summary>
        /// <returns>不能保存的原因，保存了为空</returns>
        public string SaveReference()
        {
            Models.Rule.Reference reference = this.ViewModel.CurrentReference;
            reference.referenceName = (reference.referenceName ?? string.Empty).Trim();
            // The values are collected again from ValueItems in their current order, so values
            // added or deleted in the dialog reach the list that is checked and saved.
            BusinessDataSetObject<ReferenceValue> values = new BusinessDataSetObject<ReferenceValue>(reference.referenceValueList);
            foreach (ReferenceValueItem item in this.ViewModel.ValueItems)
            {
                values.list.Add(item.Value);
            }
            reference.referenceValueList = values;

            string message = this.CheckReference(reference);
            if (message != null)
            {
                return message;
            }
            // The state is set only after the check passes; a failed check returns its message and
            // nothing is sent to the service.
            reference.bod.state = BOState.Update;
            this.ruleService.SaveReference(reference);
            reference.MergeChangeLog();
            return null;
        }

        /// <summary>
        /// 保存前的检查：名称不空且不与其他参照重名，至少一个参照值，每个参照值有适用公司或适用范围
        /// </summary>
        /// <returns>不通过的原因，通过为空</returns>
        private string CheckReference(Models.Rule.Reference reference)
        {
            string name = reference.referenceName == null ? string.Empty : reference.referenceName.Trim();
            if (name.Length == 0)
            {
                return "参照名称不能为空。";
            }
            // Fetches every reference from the service and compares names exactly, skipping this
            // reference by id. Keeping a reference's own current name passes, but taking another
            // reference's name fails.
            if (this.ruleService.GetReferenceList().list.Any(r => r.referenceId != reference.referenceId && r.referenceName == name))
            {
                return string.Format("参照名称“{0}”已存在。", name);
            }
            if (reference.referenceValueList == null || reference.referenceValueList.list.Count == 0)
            {
                return "请至少添加一个参照值。";
            }
            // The message counts values from one. For example, if the third value has neither
            // companies nor a range, it reads 第3个.
            for (int i = 0; i < reference.referenceValueList.list.Count; i++)
            {
                ReferenceValue value = reference.referenceValueList.list[i];
                bool hasCompany = value.companyList != null && value.companyList.list.Count > 0;
                if (!hasCompany && value.applyRange == null)
                {
                    return string.Format("第{0}个参照值没有适用公司或适用范围。", i + 1);
                }
            }
            return null;
        }

        /// <summary>
        /// 取参照分类和参照供选择
        /// </summary>
        /// <param name="isOnlyValidated">只取已验证的参照</param>
        public void LoadReferenceList(bool isOnlyValidated)
        {
            this.ViewModel.ReferenceCatalogList = this.ruleService.GetReferenceCatalogList().list.ToList();
            // With isOnlyValidated false the filter keeps every reference; with true it keeps only
            // those whose IsValidate is set.
            this.ViewModel.ReferenceList = this.ruleService.GetReferenceList().list
                .Where(r => !isOnlyValidated || r.IsValidate)
                .ToList();
        }
    }
}
