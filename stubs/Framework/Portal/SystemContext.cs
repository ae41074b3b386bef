// Stand-in for the portal's signed-in session (the PrileVex portal host can't be had; sign-in
// is not rebuilt, the session is read from Portal/portal.json).
using PrileVex.Portal.Services.Context.JsCallBack;

namespace PrileVex.Portal.Services.Context
{
    public class SystemContext
    {
        private SessionUser currentUser;

        internal SystemContext()
        {
        }

        public string CompId
        {
            get { return PortalData.Current.Session.CompId; }
        }

        public bool IsFirstDataCenter
        {
            get { return PortalData.Current.Session.IsFirstDataCenter; }
        }

        /// <summary>
        /// The address of the finance system (FMIS) server the page's fetch control connects to.
        /// </summary>
        public string FmisSvrAddress
        {
            get { return PortalData.Current.Session.FmisSvrAddress; }
        }

        public SessionUser CurrentUser
        {
            get
            {
                if (currentUser == null)
                {
                    currentUser = new SessionUser(PortalData.Current.Session.UserId);
                }
                return currentUser;
            }
        }

        /// <summary>
        /// What the host page calls back when a script dialog it opened has its result ready.
        /// </summary>
        public EventCallBack JsCallBackEvent { get; set; }

        public string GetUnitCode()
        {
            return PortalData.Current.Session.UnitCode;
        }
    }

    public class SessionUser
    {
        internal SessionUser(int userId)
        {
            this.userId = userId;
        }

        public int userId { get; }
    }
}
