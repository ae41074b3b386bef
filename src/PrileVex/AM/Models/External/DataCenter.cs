using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.External
{
    /// <summary>
    /// 数据中心
    /// </summary>
    public class DataCenter : AbstractBusinessObject
    {
        public string dataCenterCode { get; set; }

        public string dataCenterName { get; set; }

        // Address of the data centre's application server.
        public string appServer { get; set; }
    }
}
