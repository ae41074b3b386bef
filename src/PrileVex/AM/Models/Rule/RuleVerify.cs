/*
 * Holds one audit method of a rule, linked to the rule by ruleId. Its name and its stop and
 * need-down flags notify bindings when set. It owns the method's expressions, its result value
 * signs and its ask-data list, each starting empty rather than null, so an editor can add to them
 * at once.
 */
using System;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 稽核方法 (prilevex.ba.am.bo.rule.RuleVerify).
    /// </summary>
    public class RuleVerify : AbstractBusinessObject
    {
        private string _verifyName;
        private bool _isStop;
        private bool _isNeedDown;
        private BusinessDataSetObject<Expression> _expressionList = new BusinessDataSetObject<Expression>();

        /// <summary>
        /// Returns a method with default fields and empty lists; it does nothing beyond the
        /// constructor.
        /// </summary>
        public static RuleVerify GetNewInstance()
        {
            return new RuleVerify();
        }

        public string verifyId { get; set; }

        public string ruleId { get; set; }

        public string verifyName
        {
            get { return _verifyName; }
            set { _verifyName = value; RaisePropertyChanged(nameof(verifyName)); }
        }

        public string verifyContent { get; set; }

        // result type of the method (RuleUtil.RULE_TYPE_*, 0 = not set)
        public int expType { get; set; }

        public bool autoSign { get; set; }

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

        // hidden outside the first data centre
        public bool expInvisible { get; set; }

        public string compId { get; set; }

        public string dataCenter { get; set; }

        public string xtdwId { get; set; }

        /// <summary>
        /// An unset stop date holds DateTime.MinValue, since the type is not nullable.
        /// </summary>
        public DateTime stopDate { get; set; }

        // the service hands this list over as the interface, so the property has that type
        public IBusinessDataSetObject<AskData> AskDataList { get; set; } = new BusinessDataSetObject<AskData>();

        /// <summary>
        /// Built with the plain constructor, unlike VerifyValueSign.GetNewList, so this list starts
        /// without an item class name or metadata.
        /// </summary>
        public BusinessDataSetObject<VerifyValueSign> verifyValueSignList { get; set; } = new BusinessDataSetObject<VerifyValueSign>();

        public BusinessDataSetObject<Expression> expressionList
        {
            get { return _expressionList; }
            // Assigning a new list notifies bindings; changes to the items inside the current list
            // do not pass through this setter.
            set { _expressionList = value; RaisePropertyChanged(nameof(expressionList)); }
        }

        // expressions removed in the editor, deleted with the next save
        public BusinessDataSetObject<Expression> deleteExpList { get; set; } = new BusinessDataSetObject<Expression>();
    }
}
