/*
 * Edits the text of one audit gist held in AuditGist. The gist is loaded either by id through
 * AuditGistController, with a new object made when none is found, or from the Clone of a given
 * object. Typing copies the text into AuditGist, marks an Unchanged object as Update and raises
 * ChangeEvent. isLoading keeps the initial load from doing so.
 */
using System;
using System.Windows.Controls;
using PrileVex.AM.Common.Guid;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.CommonModule.View
{
    /// <summary>
    /// 稽核依据的文本；编辑的是一份副本，调用方从 AuditGist 取回
    /// </summary>
    public partial class AuditGistView : UserControl
    {
        private AuditGistInfo auditGist;
        private bool isLoading;

        public AuditGistView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 用户改动文本时触发
        /// </summary>
        public event EventHandler ChangeEvent;

        public AuditGistInfo AuditGist
        {
            get { return this.auditGist; }
        }

        public bool IsReadOnly
        {
            get { return this.txtAuditGist.IsReadOnly; }
            set { this.txtAuditGist.IsReadOnly = value; }
        }

        /// <summary>
        /// 按 id 读取稽核依据；没有时新建一个（沿用给定的 id）
        /// </summary>
        public void InitAuditGistInfo(string gistId, long auditGistLobId)
        {
            AuditGistInfo info = new AuditGistController().GetAuditGistInfo(gistId, auditGistLobId);
            if (info == null)
            {
                info = new AuditGistInfo();
                // An empty or null id gets a fresh GUID; the new object is marked New.
                info.gistId = string.IsNullOrEmpty(gistId) ? GuidMaker.NewGuid() : gistId;
                info.bod.state = BOState.New;
            }
            this.Show(info);
        }

        public void InitAuditGistInfo(AuditGistInfo auditGistInfo)
        {
            // Edits go to the object Clone returns, which is what AuditGist then exposes.
            this.Show((AuditGistInfo)auditGistInfo.Clone());
        }

        /// <summary>
        /// 文本的最大长度和输入框高度
        /// </summary>
        public void SetAuditGistMaxLength(int maxLength, int height)
        {
            this.txtAuditGist.MaxLength = maxLength;
            this.txtAuditGist.Height = height;
        }

        private void Show(AuditGistInfo info)
        {
            this.auditGist = info;
            // Without this flag, setting Text would mark the object changed and raise ChangeEvent
            // during loading.
            this.isLoading = true;
            this.txtAuditGist.Text = info.auditGist ?? string.Empty;
            this.isLoading = false;
        }

        private void TxtAuditGist_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.isLoading || this.auditGist == null)
            {
                return;
            }
            this.auditGist.auditGist = this.txtAuditGist.Text;
            // Only Unchanged moves to Update; a New object stays New.
            if (this.auditGist.bod.state == BOState.Unchanged)
            {
                this.auditGist.bod.state = BOState.Update;
            }
            // Raised after the text is stored, so handlers read the current text from AuditGist.
            if (this.ChangeEvent != null)
            {
                this.ChangeEvent(this, EventArgs.Empty);
            }
        }
    }
}
