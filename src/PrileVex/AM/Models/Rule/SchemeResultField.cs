using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// A result column of a query scheme or query.
    /// </summary>
    public class SchemeResultField : AbstractBusinessObject
    {
        public string name { get; set; }

        public string caption { get; set; }

        public string FieldDataType { get; set; }
    }

    /// <summary>
    /// A string kept as a business object, so that it can sit in a BusinessDataSetObject.
    /// </summary>
    public class StringBO : AbstractBusinessObject
    {
        public string value { get; set; }
    }
}
