using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.CustomModels
{
    /// <summary>
    /// Base of the catalogs (rule, reference and scheme catalogs).
    /// </summary>
    public abstract class AbstractCatalog : AbstractBusinessObject
    {
        public string catalogId { get; set; }
    }
}
