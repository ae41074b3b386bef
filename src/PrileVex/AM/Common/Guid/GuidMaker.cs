/*
 * Makes keys from a new Guid in "N" format: 32 hex digits without hyphens.
 */
namespace PrileVex.AM.Common.Guid
{
    /// <summary>
    /// 生成业务对象的主键
    /// </summary>
    public static class GuidMaker
    {
        public static string NewGuid()
        {
            return System.Guid.NewGuid().ToString("N");
        }
    }
}
