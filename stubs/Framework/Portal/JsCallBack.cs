// Stand-in for the portal's page-script callback type (the PrileVex portal host can't be had).
namespace PrileVex.Portal.Services.Context.JsCallBack
{
    /// <summary>
    /// What the host page calls when a script dialog it opened has a result ready.
    /// </summary>
    public delegate void EventCallBack();
}
