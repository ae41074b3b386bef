using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.CommonModule.Controller.Interface
{
    /// <summary>
    /// 一类查询条件的分类：读取与维护
    /// </summary>
    public interface ICatalogHandler
    {
        /// <summary>
        /// 分类树根节点的名称
        /// </summary>
        string RootName { get; }

        IBusinessDataSetObject<AMCatalog> GetCatalogList();

        /// <summary>
        /// 按 bod.state 保存：新增或重命名
        /// </summary>
        void SaveCatalog(AMCatalog catalog);

        /// <summary>
        /// 删除分类；成功返回空串，否则返回不能删除的原因
        /// </summary>
        string DeleteCatalog(AMCatalog catalog);
    }
}
