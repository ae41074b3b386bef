namespace PrileVex.AM.Models.Project.Audit
{
    /// <summary>
    /// The kind of query a list check compares (ListCheckQueryExp.conditionSelect.listTypeBase/Other).
    /// The codes are the expType codes of the same queries (Helper/ExpTypeConstant, RuleUtil).
    /// </summary>
    public enum QueryExpType
    {
        SchemeExp = 3,
        VoucherExp = 5,
        KMHZExp = 6,
        MXZQueryExp = 7
    }
}
