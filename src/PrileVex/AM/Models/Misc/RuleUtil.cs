namespace PrileVex.AM.Models.Misc
{
    /// <summary>
    /// The result types of a 稽核方法 (RuleVerify.expType), which decide how its expressions are
    /// edited. 0 is "not set" (EXPRESULTTYPE.NULL). The codes agree with Helper/ExpTypeConstant.
    /// </summary>
    public static class RuleUtil
    {
        public const int RULE_TYPE_ANALYSE = 1;
        public const int RULE_TYPE_CALC = 2;
        // Query scheme (稽核查询).
        public const int RULE_TYPE_QUERY = 3;
        // Audit gist file (检索条件).
        public const int RULE_TYPE_FILE = 4;
        // Voucher query (凭证查询).
        public const int RULE_TYPE_QUAY_REPORT = 5;
        // Account summary query (科目汇总查询).
        public const int RULE_TYPE_QUAY_GENLEDGER = 6;
        // Detail ledger query (明细帐查询).
        public const int RULE_TYPE_QUAY_LEAFLEDGER = 7;
        // List check (清单核对).
        public const int RULE_TYPE_LIST = 8;
    }
}
