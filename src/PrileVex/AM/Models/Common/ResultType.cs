namespace PrileVex.AM.Models.Common
{
    /// <summary>
    /// The result types a 稽核方法 offers, numbered as the items of RuleVerifyView's cmbResultType
    /// (item 0 is blank).
    /// </summary>
    public enum ResultType
    {
        Bool = 1,
        Numeric = 2,
        Date = 3,
        Text = 4,
        File = 5,
        CellRange = 6
    }
}
