// Stand-in for the RIA base library's business-object states (the library can't be had).
// The module writes three vocabularies and the literals 1, 4 and 8 into bod.state; they agree
// here: 1 unchanged, 2 deleted, 4 new, 8 changed. VerifyController marks an edited method with
// BOState.Deleted and saves on Deleted or New, so Deleted is a change, as Edit and Modified are.
namespace PrileVex.RIA.Base.BO
{
    public static class BOState
    {
        public const int Unchanged = 1;
        public const int Delete = 2;
        public const int New = 4;
        public const int Update = 8;
        public const int Edit = 8;
        public const int Modified = 8;
        public const int Deleted = 8;
    }

    public enum BOSTATUS
    {
        NEW = BOState.New,
        UPDATE = BOState.Update
    }

    public static class BusinessObjectState
    {
        public const int DELETE_STATE = BOState.Delete;
        public const int NEW_STATE = BOState.New;
        public const int UPDATE_STATE = BOState.Update;
    }

    /// <summary>
    /// The descriptor every business object carries: its state for the next save.
    /// </summary>
    public class BusinessObjectDescriptor
    {
        public int state { get; set; } = BOState.Unchanged;
    }
}
