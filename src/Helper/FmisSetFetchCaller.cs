/*
 * Asks the hosting web page for a fetch expression by calling its global JavaScript function
 * callFmisSetFetchExpression through the browser bridge, passing six fields of the parameter
 * object in a fixed order, then copies the returned script object's properties into a result. Any
 * exception on the way, including a missing function, is shown to the user and becomes a result
 * with IsGetResult false, so callers only need to test that flag.
 */
using System;
using System.Windows.Browser;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Dialog;

namespace PrileVex.AM.Rule.Helper
{
    public class FmisSetFetchCaller
    {
        /// <summary>
        /// 取得版本取数控件的表达式
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static FmisSetFetchResult GetFmisFetchExpression(FmisSetFetchParam param)
        {
            FmisSetFetchResult r = null;
            try
            {
                ScriptObject objectScript = HtmlPage.Window.GetProperty("callFmisSetFetchExpression") as ScriptObject;

                if (objectScript == null)
                {
                    throw new Exception("调用取数控件时出现错误：没有找到取数控件调用的函数体。");
                }

                ScriptObject result = objectScript.InvokeSelf(new object[] { param.Host, param.CurrentCompanyDB, param.UserChar, param.UserCode, param.UserName, param.CompanyName }) as ScriptObject;

                r = new FmisSetFetchResult();

                r.IsGetResult = (bool)result.GetProperty("IsGetResult");
                // The four text fields are read only when the page reports success; otherwise they
                // stay unset.
                if (r.IsGetResult)
                {
                    r.FormulaId = result.GetProperty("FormulaId").ToString();
                    r.Bdssql = result.GetProperty("Bdssql").ToString();
                    r.Bdssqlzw = result.GetProperty("Bdssqlzw").ToString();
                    r.Bdssydw = result.GetProperty("Bdssydw").ToString();
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("调用{0}错误，错误信息：{1}。调用接口信息：方法[{2}]", "取数控件", ex.Message, "F_QusuClt.QusuActiveX.SetupQUSU");

                Dialogs.Prompt(errorMessage, null);

                return new FmisSetFetchResult() { IsGetResult = false };
            }
            return r;
        }
    }
}
