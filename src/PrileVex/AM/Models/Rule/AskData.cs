using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 稽核方法的索要资料.
    /// </summary>
    public class AskData : AbstractBusinessObject
    {
        public string askDataId { get; set; }

        public string verifyId { get; set; }

        public string dataName { get; set; }

        public bool isNeed { get; set; }
    }
}
