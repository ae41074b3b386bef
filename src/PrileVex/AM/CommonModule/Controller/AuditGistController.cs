/*
 * Pass-through to RuleService for loading audit gists, either from the current data center or from
 * a given app server URL.
 */
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Interface;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 读取规则的稽核依据
    /// </summary>
    public class AuditGistController
    {
        /// <summary>
        /// One service proxy is created per controller and shared by both overloads.
        /// </summary>
        private readonly IRuleService ruleService = new RuleService();

        /// <summary>
        /// 当前数据中心的稽核依据；没有时为空
        /// </summary>
        public AuditGistInfo GetAuditGistInfo(string gistId, long auditGistLobId)
        {
            return this.ruleService.GetAuditGistInfo(gistId, auditGistLobId);
        }

        /// <summary>
        /// 该应用服务所在数据中心的稽核依据；没有时为空
        /// </summary>
        public AuditGistInfo GetAuditGistInfo(string serverUrl, string gistId, long auditGistLobId)
        {
            return this.ruleService.GetAuditGistInfo(serverUrl, gistId, auditGistLobId);
        }
    }
}
