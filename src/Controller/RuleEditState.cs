namespace PrileVex.AM.Rule.Controller
{
    /// <summary>
    /// Edit states of a rule. The explicit values start at 1, so 0 is not a defined state.
    /// </summary>
    public enum RuleEditState
    {
        /// <summary>
        /// 增加状态
        /// </summary>
        Add = 1,

        /// <summary>
        /// 修改状态
        /// </summary>
        Modify = 2,

        /// <summary>
        /// 另存为状态
        /// </summary>
        SaveAs = 3,

        /// <summary>
        /// 只读状态
        /// </summary>
        OnlyRead = 4
    }
}
