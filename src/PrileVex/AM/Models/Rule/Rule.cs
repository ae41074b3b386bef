/*
 * Holds an audit rule for editing and saving. Its number, name, audit aim and catalog name raise
 * property-change notifications, so bound editor fields refresh when code sets them, while the
 * flags, ids, stop date and audit basis are plain properties. The rule owns its audit methods
 * through ruleVerifyList, which starts as an empty list rather than null, so methods can be added
 * before any other list is assigned.
 */
using System;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 稽核规则 (prilevex.ba.am.bo.rule.Rule).
    /// </summary>
    public class Rule : AbstractBusinessObject
    {
        private string _ruleNo;
        private string _ruleName;
        private string _auditAim;
        private string _catalogName;
        private BusinessDataSetObject<RuleVerify> _ruleVerifyList = new BusinessDataSetObject<RuleVerify>();

        /// <summary>
        /// Returns a rule with every field at its default and an empty method list; it does nothing
        /// beyond the constructor.
        /// </summary>
        public static Rule GetNewInstance()
        {
            return new Rule();
        }

        public string ruleId { get; set; }

        public string ruleNo
        {
            get { return _ruleNo; }
            set { _ruleNo = value; RaisePropertyChanged(nameof(ruleNo)); }
        }

        public string ruleName
        {
            get { return _ruleName; }
            set { _ruleName = value; RaisePropertyChanged(nameof(ruleName)); }
        }

        // 稽核要点
        public string auditAim
        {
            get { return _auditAim; }
            set { _auditAim = value; RaisePropertyChanged(nameof(auditAim)); }
        }

        public string ruleCatalogId { get; set; }

        // name of the catalog ruleCatalogId points at, shown in the editor
        public string CatalogName
        {
            get { return _catalogName; }
            set { _catalogName = value; RaisePropertyChanged(nameof(CatalogName)); }
        }

        public bool isStop { get; set; }

        public bool isNeedDown { get; set; }

        public bool isAlreadyDown { get; set; }

        public bool isSee { get; set; }

        public bool isShare { get; set; }

        public bool validSign { get; set; }

        public string compId { get; set; }

        public string dataCenter { get; set; }

        // unit code (系统单位) of the unit that made the rule
        public string xtdwId { get; set; }

        /// <summary>
        /// A DateTime, so a stop date that was never set holds DateTime.MinValue, not null.
        /// </summary>
        public DateTime stopDate { get; set; }

        // 稽核依据: id and stored-text id of the audit basis, and the basis itself
        public string gistId { get; set; }

        public long auditGistLobId { get; set; }

        public AuditGistInfo auditGistInfo { get; set; }

        public BusinessDataSetObject<RuleVerify> ruleVerifyList
        {
            get { return _ruleVerifyList; }
            // Only replacing the whole list raises this notification; adding to or removing from
            // the existing list does not pass through this setter.
            set { _ruleVerifyList = value; RaisePropertyChanged(nameof(ruleVerifyList)); }
        }
    }
}
