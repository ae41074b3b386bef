using System;
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 稽核依据 of a rule (the type of Rule.auditGistInfo).
    /// </summary>
    public class AuditGistInfo : AbstractBusinessObject
    {
        private string _auditGist;

        public string gistId { get; set; }

        // id of the stored text; 0 while none is stored
        public long auditGistLobId { get; set; }

        public string auditGist
        {
            get { return _auditGist; }
            set { _auditGist = value; RaisePropertyChanged(nameof(auditGist)); }
        }

        /// <summary>
        /// A new audit basis with the same text, for a copied rule: a new id, no stored text yet.
        /// </summary>
        public AuditGistInfo CreateInstance()
        {
            AuditGistInfo copy = new AuditGistInfo();
            copy.gistId = Guid.NewGuid().ToString();
            copy.auditGistLobId = 0;
            copy.auditGist = auditGist;
            copy.bod.state = BOState.New;
            return copy;
        }
    }

    /// <summary>
    /// 检索条件 of a file expression, picked in the finance system's filter dialog.
    /// </summary>
    public class AuditGist : AbstractBusinessObject
    {
        public string GistId { get; set; }

        public string FilterTxt { get; set; }
    }

    /// <summary>
    /// What the filter dialog is opened with.
    /// </summary>
    public class AuditGistParam
    {
        // address of the finance server
        public string Host { get; set; }

        public string UnitCode { get; set; }

        public int UserCode { get; set; }

        public string CorpIdTop { get; set; }

        public AuditGist AuditGist { get; set; }
    }
}
