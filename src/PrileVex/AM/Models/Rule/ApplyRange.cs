/*
 * An applicability range, an id with its description, held by Expression.applyRange.
 */
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 适用范围.
    /// </summary>
    public class ApplyRange : AbstractBusinessObject
    {
        public string rangeId { get; set; }

        public string rangeDes { get; set; }
    }
}
