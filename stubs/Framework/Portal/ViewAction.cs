// Stand-in for the portal's view-action event (the PrileVex portal host can't be had).
using Microsoft.Practices.Composite.Presentation.Events;
using PrileVex.Portal.Interfaces.ViewAction.ActionStatus;

namespace PrileVex.Portal.Interfaces.ViewAction
{
    /// <summary>
    /// Published when a view has done something others may react to (saved, initialised, refreshed).
    /// </summary>
    public class ViewActionInfrastructure : CompositePresentationEvent<Status>
    {
    }
}

namespace PrileVex.Portal.Interfaces.ViewAction.ActionStatus
{
    public enum Status
    {
        Save,
        Init,
        Refresh
    }
}
