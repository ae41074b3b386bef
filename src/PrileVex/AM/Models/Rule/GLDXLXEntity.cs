using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 管理对象类型 (management-object type of the finance system).
    /// </summary>
    public class GLDXLXEntity : AbstractBusinessObject
    {
        public string dxlxId { get; set; }

        public string dxlxName { get; set; }
    }
}
