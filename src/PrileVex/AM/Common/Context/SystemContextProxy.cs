/*
 * Singleton wrapper over the portal's SystemContext. Session values are read from AppServices on
 * each access. AppServer is separate state that SwitchContext sets and RevertContext clears to
 * null, and it stays in effect for every later caller until it is changed.
 */
using PrileVex.Portal.Services.AppServices;
using PrileVex.Portal.Services.Context;
using PrileVex.Portal.Services.Context.JsCallBack;

namespace PrileVex.AM.Common.Context
{
    /// <summary>
    /// 当前会话与数据中心的上下文
    /// </summary>
    public class SystemContextProxy
    {
        private SystemContextProxy()
        {
        }

        public static SystemContextProxy Instance { get; } = new SystemContextProxy();

        /// <summary>
        /// Not cached, so a SystemContext replaced in AppServices is picked up on the next read.
        /// </summary>
        private static SystemContext Session
        {
            get { return AppServices.Instance.SystemContext; }
        }

        public bool IsFirstDataCenter
        {
            get { return Session.IsFirstDataCenter; }
        }

        public string CompId
        {
            get { return Session.CompId; }
        }

        public string UnitCode
        {
            get { return Session.GetUnitCode(); }
        }

        public string FmisSvrAddress
        {
            get { return Session.FmisSvrAddress; }
        }

        public SessionUser CurrentUser
        {
            get { return Session.CurrentUser; }
        }

        /// <summary>
        /// 服务调用当前所连的应用服务地址，空为本数据中心
        /// </summary>
        public string AppServer { get; private set; }

        /// <summary>
        /// 之后的服务调用连到该数据中心的应用服务
        /// </summary>
        public void SwitchContext(string appServer)
        {
            AppServer = appServer;
        }

        /// <summary>
        /// 之后的服务调用连回本数据中心
        /// </summary>
        public void RevertContext()
        {
            AppServer = null;
        }

        /// <summary>
        /// Write-only: the callback is assigned straight through to the session.
        /// </summary>
        public EventCallBack JsCallBackEvent
        {
            set { Session.JsCallBackEvent = value; }
        }
    }
}
