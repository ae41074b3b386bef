/*
 * Two edit modes for a query condition: adding one or changing one.
 */
namespace PrileVex.AM.CommonModule.Model
{
    /// <summary>
    /// 查询条件编辑方式：新增或修改
    /// </summary>
    public enum OperatorType
    {
        New,
        Update
    }
}
