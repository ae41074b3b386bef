/*
 * A company as listed in the company pickers, which match companies across lists by companyId.
 */
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Misc
{
    /// <summary>
    /// 公司
    /// </summary>
    public class Company : AbstractBusinessObject
    {
        public string companyId { get; set; }

        public string companyName { get; set; }
    }
}
