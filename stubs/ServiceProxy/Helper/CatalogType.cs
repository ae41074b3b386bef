// Stands in for the application server library's catalog-type codes.
namespace PrileVex.AM.ServiceProxy.Helper
{
    /// <summary>
    /// 分类类型
    /// </summary>
    public enum CatalogType
    {
        // 稽核规则分类
        Rule,
        // 规则编辑时选择规则分类
        SelectRuleSceneCatalogMenu,
        // 查询条件分类
        QueryExp,
        // 查询条件（同名检查）
        Query,
        // 凭证查询条件
        QueryExpQuery,
        // 科目汇总查询条件
        QueryExpSubject
    }
}
