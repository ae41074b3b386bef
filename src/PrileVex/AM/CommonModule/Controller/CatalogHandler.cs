/*
 * Base class that ties the catalog service to one query type. Subclasses supply only the type and
 * the root name. Listing and saving are scoped by that type, while deleting goes by catalogId
 * alone, so the type is not passed there.
 */
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.CommonModule.Controller
{
    /// <summary>
    /// 某一类查询条件（queryType）的分类
    /// </summary>
    public abstract class CatalogHandler : ICatalogHandler
    {
        /// <summary>
        /// Each handler instance creates its own service proxy.
        /// </summary>
        private readonly IAMCatalogService catalogService = new AMCatalogService();
        private readonly QueryExpType queryType;
        private readonly string rootName;

        protected CatalogHandler(QueryExpType queryType, string rootName)
        {
            this.queryType = queryType;
            this.rootName = rootName;
        }

        public string RootName
        {
            get { return this.rootName; }
        }

        public IBusinessDataSetObject<AMCatalog> GetCatalogList()
        {
            return this.catalogService.GetCatalogListByQueryType(this.queryType);
        }

        public void SaveCatalog(AMCatalog catalog)
        {
            this.catalogService.SaveCatalog(catalog, this.queryType);
        }

        public string DeleteCatalog(AMCatalog catalog)
        {
            // The service's string is returned unchanged; per the interface, an empty string means
            // success and anything else is the reason.
            return this.catalogService.DeleteCatalog(catalog.catalogId);
        }
    }
}
