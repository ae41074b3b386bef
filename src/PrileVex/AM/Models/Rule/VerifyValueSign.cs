/*
 * Describes one interval of an audit method's result. It is tied to the method by verifyId and
 * ordered by sequenceIndex, and carries the interval text, a description, an error flag and a
 * colour.
 */
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 结果值标识 (prilevex.ba.am.bo.rule.VerifyValueSign): one value interval of a method's result
    /// with its description and colour.
    /// </summary>
    public class VerifyValueSign : AbstractBusinessObject
    {
        /// <summary>
        /// Builds an empty list that also carries the item class name and the metadata taken from
        /// this type, neither of which the plain constructor sets.
        /// </summary>
        public static BusinessDataSetObject<VerifyValueSign> GetNewList()
        {
            BusinessDataSetObject<VerifyValueSign> list = new BusinessDataSetObject<VerifyValueSign>();
            list.listItemClass = "prilevex.ba.am.bo.rule.VerifyValueSign";
            list.metaList = BusinessObjectUtil.GetMetaObjectFromType(typeof(VerifyValueSign));
            return list;
        }

        public string verifyValueId { get; set; }

        public string verifyId { get; set; }

        public string compId { get; set; }

        public string dataCenter { get; set; }

        public int sequenceIndex { get; set; }

        // interval text, e.g. "[1, 5)"
        public string valueRange { get; set; }

        public string valueDes { get; set; }

        public bool isError { get; set; }

        // "#AARRGGBB"
        public string valueColor { get; set; }
    }
}
