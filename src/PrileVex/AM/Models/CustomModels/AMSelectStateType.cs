namespace PrileVex.AM.Models.CustomModels
{
    /// <summary>
    /// Tick state of a node in the tree that picks 稽核方法 (SelectMultiAMRuleVerifyView).
    /// The *Disable* states are locked: a click leaves them as they are.
    /// </summary>
    public enum AMSelectStateType
    {
        // Clicking ticks it. The view ticks every clickable state other than SelectedAndEnable.
        UnSelectedAndEnable,
        SelectedAndEnable,
        UnSelectedAndDisableAndParentCanSelect,
        SelectedAndDisableAndParentCanSelect
    }
}
