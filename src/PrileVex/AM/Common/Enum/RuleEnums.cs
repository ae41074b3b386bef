/*
 * Enumerations for the titles of the rule and verify-method windows, the expression types, and
 * where a company selection comes from.
 */
namespace PrileVex.AM.Common.Enum
{
    /// <summary>
    /// 规则编辑窗口的标题类型
    /// </summary>
    public enum RuleWindowTitleType
    {
        /// <summary>
        /// With no explicit values these run from AddWindow as 0 to SeeRule as 3.
        /// </summary>
        AddWindow,
        UpdateWindow,
        SaveAsNewWindow,
        SeeRule
    }

    /// <summary>
    /// 稽核方法编辑窗口的标题类型
    /// </summary>
    public enum RuleVerifyWindowTitleType
    {
        RuleVerifyWindowTitleTypeAdd,
        RuleVerifyWindowTitleTypeModify,
        RuleVerifyWindowTitleTypeSaveAs
    }

    /// <summary>
    /// 稽核方法的表达式类型，取值与 Helper/ExpTypeConstant 一致：新建的方法为是否型(1)，清单核对型(8)带查询条件
    /// </summary>
    public enum ExpType
    {
        ExpTypeVerify = 1,
        ExpTypeQuery = 8
    }

    public static class CommonEnum
    {
        public enum ExpTypeEnum
        {
            /// <summary>
            /// Takes its value from ExpType.ExpTypeQuery, so it equals 8, and casts between the two
            /// enums keep the number.
            /// </summary>
            QueryExp = ExpType.ExpTypeQuery
        }
    }

    /// <summary>
    /// 选择公司时公司的来源
    /// </summary>
    public enum CompanyDataSourceType
    {
        CertainCompanies,
        UserDefine,
        ShieldCompany
    }
}
