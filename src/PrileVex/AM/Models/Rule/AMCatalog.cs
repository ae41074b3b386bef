using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 查询条件分类.
    /// </summary>
    public class AMCatalog : AbstractBusinessObject
    {
        public string catalogId { get; set; }

        public string catalogName { get; set; }

        // catalogId of the parent catalog
        public string levelCode { get; set; }

        // company code of the owner
        public string dcCode { get; set; }

        public string xtdwId { get; set; }
    }
}
