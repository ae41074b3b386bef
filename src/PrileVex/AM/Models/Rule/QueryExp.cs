using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 查询条件: a stored query condition (voucher, account-summary or ledger query), or the
    /// definition of a list-check expression.
    /// </summary>
    public class QueryExp : AbstractBusinessObject
    {
        public string queryExpId { get; set; }

        // id of the stored text of queryExp
        public long queryExpLobId { get; set; }

        // the condition as XML
        public string queryExp { get; set; }

        public string queryExpName { get; set; }

        public string catalogId { get; set; }

        public string xtdwId { get; set; }

        // XML of the result columns
        public string fieldStructureXml { get; set; }

        public ListCheckQueryExp listCheckQueryExp { get; set; } = new ListCheckQueryExp();

        public bool isForListCheck { get; set; }
    }
}
