namespace PrileVex.AM.Rule.Helper
{
    /// <summary>
    /// 用于封装预算表中数据抽取的结果
    /// </summary>
    public class FmisSetFetchResult
    {
        /// <summary>
        /// 是否成功得到结果
        /// </summary>
        public bool IsGetResult { get; set; }

        /// <summary>
        /// 公式编号
        /// </summary>
        public string FormulaId { get; set; }

        /// <summary>
        /// Bdssql
        /// </summary>
        public string Bdssql { get; set; }

        /// <summary>
        /// Bdssqlzw
        /// </summary>
        public string Bdssqlzw { get; set; }

        /// <summary>
        /// Bdssydw
        /// </summary>
        public string Bdssydw { get; set; }
    }
}
