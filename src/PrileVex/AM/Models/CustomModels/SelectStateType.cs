namespace PrileVex.AM.Models.CustomModels
{
    /// <summary>
    /// Tick state of a node in the share and batch-issue (下发) trees.
    /// </summary>
    public enum SelectStateType
    {
        nonSelected,
        selected,
        // Cannot be ticked: already shared, or waiting to be issued.
        disable,
        // Cannot be ticked: something under it is not valid.
        unKnown
    }
}
