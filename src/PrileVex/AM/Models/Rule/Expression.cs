/*
 * Client-side model of an audit expression, bound to editors and tree views. The editable display
 * fields raise change notifications through RaisePropertyChanged, while ids and most flags are
 * plain properties that bound views do not refresh on. The collection properties start as empty
 * sets rather than null.
 */
using System;
using PrileVex.AM.Models.Misc;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 稽核表达式 (prilevex.ba.am.bo.rule.Expression).
    /// </summary>
    public class Expression : AbstractBusinessObject
    {
        /// <summary>
        /// Backing fields for the notifying properties. Each setter stores the value and then
        /// raises the property name, even when the value is unchanged.
        /// </summary>
        private string _verifyName;
        private string _formula;
        private string _expContent;
        private DateTime _applyBeginDate;
        private bool _isApplyAllComp;
        private bool _isStop;
        private bool _isNeedDown;
        private ApplyRange _applyRange;
        private string _auditGist;
        private BusinessDataSetObject<ExpressionItem> _expressionItemList = new BusinessDataSetObject<ExpressionItem>();

        /// <summary>
        /// Same as new Expression(): strings are null, dates are default(DateTime) and the lists
        /// are empty.
        /// </summary>
        public static Expression GetNewInstance()
        {
            return new Expression();
        }

        public string expId { get; set; }

        public string verifyId { get; set; }

        public string verifyName
        {
            get { return _verifyName; }
            set { _verifyName = value; RaisePropertyChanged(nameof(verifyName)); }
        }

        // formula text: item labels and operators ("A + B"), or the condition text
        public string formula
        {
            get { return _formula; }
            set { _formula = value; RaisePropertyChanged(nameof(formula)); }
        }

        // readable form of the formula
        public string expContent
        {
            get { return _expContent; }
            set { _expContent = value; RaisePropertyChanged(nameof(expContent)); }
        }

        public string ExpName { get; set; }

        public bool IsValidate { get; set; }

        /// <summary>
        /// Not nullable, so an unset begin date reads as DateTime.MinValue.
        /// </summary>
        public DateTime applyBeginDate
        {
            get { return _applyBeginDate; }
            set { _applyBeginDate = value; RaisePropertyChanged(nameof(applyBeginDate)); }
        }

        public bool isApplyAllComp
        {
            get { return _isApplyAllComp; }
            set { _isApplyAllComp = value; RaisePropertyChanged(nameof(isApplyAllComp)); }
        }

        /// <summary>
        /// The three apply-special flags do not notify, so changing one does not refresh a bound
        /// view.
        /// </summary>
        public bool isApplySpecial { get; set; }

        public bool isApplySpecialCompany { get; set; }

        public bool isApplySpecialRange { get; set; }

        /// <summary>
        /// Also drives the tree icon: TreeNodeInfo.imageSource picks the stopped expression image
        /// while this is true.
        /// </summary>
        public bool isStop
        {
            get { return _isStop; }
            set { _isStop = value; RaisePropertyChanged(nameof(isStop)); }
        }

        public bool isNeedDown
        {
            get { return _isNeedDown; }
            set { _isNeedDown = value; RaisePropertyChanged(nameof(isNeedDown)); }
        }

        public bool isAlreadyDown { get; set; }

        public bool isShare { get; set; }

        public string compId { get; set; }

        public string dataCenter { get; set; }

        public string xtdwId { get; set; }

        /// <summary>
        /// Not nullable either: an unset stop date reads as DateTime.MinValue.
        /// </summary>
        public DateTime stopDate { get; set; }

        // companies the expression applies to (or is shielded from)
        public BusinessDataSetObject<Company> companyList { get; set; } = new BusinessDataSetObject<Company>();

        // companies that may be chosen
        public BusinessDataSetObject<Company> validCompanyList { get; set; } = new BusinessDataSetObject<Company>();

        public ApplyRange applyRange
        {
            get { return _applyRange; }
            set { _applyRange = value; RaisePropertyChanged(nameof(applyRange)); }
        }

        public string rangeId { get; set; }

        public string querySchemeId { get; set; }

        public string queryExpId { get; set; }

        // the query condition of a list-check expression, saved with it
        public QueryExp queryOfExp { get; set; }

        public string gistId { get; set; }

        // the filter of a file expression; auditGist is its text
        public AuditGist auditGistObj { get; set; }

        public string auditGist
        {
            get { return _auditGist; }
            set { _auditGist = value; RaisePropertyChanged(nameof(auditGist)); }
        }

        public BusinessDataSetObject<ExpressionItem> expressionItemList
        {
            get { return _expressionItemList; }
            // Only replacing the whole list raises a notification here.
            set { _expressionItemList = value; RaisePropertyChanged(nameof(expressionItemList)); }
        }

        /// <summary>
        /// Unlike expressionItemList, replacing this list raises no notification.
        /// </summary>
        public BusinessDataSetObject<ExpAnalyseItem> expAnalyseItemList { get; set; } = new BusinessDataSetObject<ExpAnalyseItem>();
    }
}
