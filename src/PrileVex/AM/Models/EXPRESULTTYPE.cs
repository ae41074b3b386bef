namespace PrileVex.AM.Models
{
    /// <summary>
    /// RuleVerify.expType values beside those of RuleUtil.
    /// </summary>
    public static class EXPRESULTTYPE
    {
        // No result type set yet: no expression can be added.
        public const int NULL = 0;
    }
}
