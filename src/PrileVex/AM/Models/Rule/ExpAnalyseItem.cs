using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 表达式分析项 (prilevex.ba.am.bo.rule.ExpAnalyseItem).
    /// </summary>
    public class ExpAnalyseItem : AbstractBusinessObject
    {
        private string _chnExp;

        public string analyseItemId { get; set; }

        public string analyseItemName { get; set; }

        public string expId { get; set; }

        public string compId { get; set; }

        public string dataCenter { get; set; }

        // formula over the item labels, e.g. "A + B"
        public string enExp { get; set; }

        // the same formula with the items' names
        public string chnExp
        {
            get { return _chnExp; }
            set { _chnExp = value; RaisePropertyChanged(nameof(chnExp)); }
        }
    }
}
