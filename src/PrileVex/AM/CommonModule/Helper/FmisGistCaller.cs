/*
 * Calls the page's JavaScript function callFmisGistFilter through the System.Windows.Browser HTML
 * bridge. It passes the host, unit, user, top corp id, gist id and current filter text, and turns
 * the returned object into an AuditGist. Any exception, including a missing function, shows a
 * prompt and yields null.
 */
using System;
using System.Windows.Browser;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Rule;

namespace PrileVex.AM.CommonModule.Helper
{
    /// <summary>
    /// 调用页面脚本打开财务系统的检索条件对话框
    /// </summary>
    public class FmisGistCaller
    {
        /// <summary>
        /// 选择检索条件；未选择或调用出错时返回 null
        /// </summary>
        public static AuditGist showFilter(AuditGistParam param, string gistId)
        {
            try
            {
                ScriptObject objectScript = HtmlPage.Window.GetProperty("callFmisGistFilter") as ScriptObject;
                if (objectScript == null)
                {
                    throw new Exception("没有找到检索条件调用的函数体。");
                }

                // With no current gist, the filter text is passed to the script as null.
                string filterTxt = param.AuditGist == null ? null : param.AuditGist.FilterTxt;
                ScriptObject result = objectScript.InvokeSelf(new object[] { param.Host, param.UnitCode, param.UserCode, param.CorpIdTop, gistId, filterTxt }) as ScriptObject;
                // When IsGetResult is false, nothing else is read from the result.
                if (!(bool)result.GetProperty("IsGetResult"))
                {
                    return null;
                }

                AuditGist gist = new AuditGist();
                gist.GistId = result.GetProperty("GistId").ToString();
                gist.FilterTxt = result.GetProperty("FilterTxt").ToString();
                return gist;
            }
            catch (Exception ex)
            {
                Dialogs.Prompt(string.Format("调用{0}错误，错误信息：{1}。", "检索条件", ex.Message), null);
                return null;
            }
        }
    }
}
