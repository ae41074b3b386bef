using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.External
{
    /// <summary>
    /// 指标取数: an indicator of one company for one year and month, used as a formula item.
    /// </summary>
    public class RatioFetch : AbstractBusinessObject
    {
        public string fetchId { get; set; }

        public string year { get; set; }

        public string month { get; set; }

        public string companyId { get; set; }

        // Display text: company.year.month + indicator.
        public string chnExp { get; set; }
    }
}
