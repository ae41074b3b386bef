// Stand-in for Silverlight's bridge to the host page's script (System.Windows.Browser) and for
// the host page itself: its five functions answer from the data in Portal/portal.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrileVex.Portal.Services.AppServices;
using PrileVex.Portal.Services.Context;
using PrileVex.Portal.Services.Context.JsCallBack;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        /// <summary>
        /// The page's window object; its properties are the page's script functions.
        /// </summary>
        public static ScriptObject Window { get; } = HostPage.CreateWindow();
    }

    /// <summary>
    /// A script object of the page: a bag of properties, and a function body if it is a function.
    /// </summary>
    public class ScriptObject
    {
        private readonly Dictionary<string, object> properties;
        private readonly Func<object[], object> body;

        internal ScriptObject(Dictionary<string, object> properties, Func<object[], object> body)
        {
            this.properties = properties;
            this.body = body;
        }

        public object GetProperty(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        public object InvokeSelf(params object[] args)
        {
            if (body == null)
            {
                throw new InvalidOperationException("The script object is not a function.");
            }
            return body(args ?? new object[0]);
        }
    }

    /// <summary>
    /// The host page's script functions. The real page opened the finance system's dialogs; here
    /// the answer is what the data offers for the arguments given.
    /// </summary>
    internal static class HostPage
    {
        private static ManagementObjectData[] pickedObjects = new ManagementObjectData[0];

        public static ScriptObject CreateWindow()
        {
            return new ScriptObject(new Dictionary<string, object>
            {
                { "callFmisSetFetchExpression", Function(CallFmisSetFetchExpression) },
                { "selectWebGLDX", Function(SelectWebGLDX) },
                { "GetAMResult", Function(GetAMResult) },
                { "SelectWebKM", Function(SelectWebKM) },
                { "callFmisGistFilter", Function(CallFmisGistFilter) }
            }, null);
        }

        private static ScriptObject Function(Func<object[], object> body)
        {
            return new ScriptObject(new Dictionary<string, object>(), body);
        }

        private static ScriptObject Result(Dictionary<string, object> properties)
        {
            return new ScriptObject(properties, null);
        }

        private static string Argument(object[] args, int index)
        {
            return index < args.Length ? Convert.ToString(args[index]) : null;
        }

        /// <summary>
        /// (Host, CurrentCompanyDB, UserChar, UserCode, UserName, CompanyName): the fetch control
        /// on the finance server at Host sets up the formula of the unit CurrentCompanyDB.
        /// </summary>
        private static object CallFmisSetFetchExpression(object[] args)
        {
            string host = Argument(args, 0);
            string unitCode = Argument(args, 1);
            Dictionary<string, FetchFormulaData> formulas = PortalData.Current.FetchFormulas;
            FetchFormulaData formula;
            if (string.IsNullOrEmpty(host) || unitCode == null || formulas == null || !formulas.TryGetValue(unitCode, out formula))
            {
                return Result(new Dictionary<string, object> { { "IsGetResult", false } });
            }
            return Result(new Dictionary<string, object>
            {
                { "IsGetResult", true },
                { "FormulaId", formula.FormulaId },
                { "Bdssql", formula.Bdssql },
                { "Bdssqlzw", formula.Bdssqlzw },
                { "Bdssydw", unitCode }
            });
        }

        /// <summary>
        /// ("typeId,typeId,..."): the management objects of those types are picked, and the page
        /// calls back into the program, which then asks GetAMResult for them. Nothing to pick, no
        /// call back.
        /// </summary>
        private static object SelectWebGLDX(object[] args)
        {
            string[] typeIds = (Argument(args, 0) ?? "").Split(',').Select(id => id.Trim()).ToArray();
            List<ManagementObjectData> objects = PortalData.Current.ManagementObjects ?? new List<ManagementObjectData>();
            pickedObjects = objects.Where(o => typeIds.Contains(o.TypeId)).ToArray();
            if (pickedObjects.Length > 0)
            {
                EventCallBack callBack = AppServices.Instance.SystemContext.JsCallBackEvent;
                if (callBack != null)
                {
                    callBack();
                }
            }
            return null;
        }

        /// <summary>
        /// The objects picked by the last selectWebGLDX: names and ids, each joined with commas.
        /// </summary>
        private static object GetAMResult(object[] args)
        {
            return Result(new Dictionary<string, object>
            {
                { "names", string.Join(",", pickedObjects.Select(o => o.Name)) },
                { "ids", string.Join(",", pickedObjects.Select(o => o.Id)) }
            });
        }

        /// <summary>
        /// (): the accounts of the signed-in unit, each as "ITEMCODE=code,CAPTION=caption,".
        /// </summary>
        private static object SelectWebKM(object[] args)
        {
            string unitCode = AppServices.Instance.SystemContext.GetUnitCode();
            Dictionary<string, List<AccountData>> accounts = PortalData.Current.Accounts;
            List<AccountData> unitAccounts;
            StringBuilder selected = new StringBuilder();
            if (unitCode != null && accounts != null && accounts.TryGetValue(unitCode, out unitAccounts))
            {
                foreach (AccountData account in unitAccounts)
                {
                    selected.Append("ITEMCODE=").Append(account.ItemCode).Append(",CAPTION=").Append(account.Caption).Append(",");
                }
            }
            return Result(new Dictionary<string, object> { { "selectedKM", selected.ToString() } });
        }

        /// <summary>
        /// (Host, UnitCode, UserCode, CorpIdTop, GistId, FilterTxt): the finance server's filter
        /// dialog (检索条件) opens on the gist's filter and it is confirmed; a new gist gets a filter
        /// on the unit's accounts. No server or no accounts, nothing picked.
        /// </summary>
        private static object CallFmisGistFilter(object[] args)
        {
            string host = Argument(args, 0);
            string unitCode = Argument(args, 1);
            string filterTxt = Argument(args, 5);
            Dictionary<string, List<AccountData>> accounts = PortalData.Current.Accounts;
            List<AccountData> unitAccounts;
            if (string.IsNullOrEmpty(host) || unitCode == null || accounts == null || !accounts.TryGetValue(unitCode, out unitAccounts) || unitAccounts.Count == 0)
            {
                return Result(new Dictionary<string, object> { { "IsGetResult", false } });
            }
            if (string.IsNullOrEmpty(filterTxt))
            {
                filterTxt = "科目 属于 (" + string.Join(",", unitAccounts.Select(a => a.ItemCode + " " + a.Caption)) + ")";
            }
            return Result(new Dictionary<string, object>
            {
                { "IsGetResult", true },
                { "GistId", Argument(args, 4) ?? string.Empty },
                { "FilterTxt", filterTxt }
            });
        }
    }
}
