// Stand-in data of the portal host (Portal/portal.json, copied beside the program): the
// signed-in session and what the host page's script dialogs offer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace PrileVex.Portal.Services.Context
{
    internal sealed class PortalData
    {
        private static readonly Lazy<PortalData> current = new Lazy<PortalData>(Load);

        public static PortalData Current
        {
            get { return current.Value; }
        }

        public SessionData Session { get; set; }

        /// <summary>
        /// The finance system's accounts, per unit code.
        /// </summary>
        public Dictionary<string, List<AccountData>> Accounts { get; set; }

        public List<ManagementObjectData> ManagementObjects { get; set; }

        /// <summary>
        /// The fetch formula the finance system's fetch control sets up, per unit code.
        /// </summary>
        public Dictionary<string, FetchFormulaData> FetchFormulas { get; set; }

        private static PortalData Load()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Portal", "portal.json");
            JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            return JsonSerializer.Deserialize<PortalData>(File.ReadAllText(path), options);
        }
    }

    internal sealed class SessionData
    {
        public string UnitCode { get; set; }

        public string CompId { get; set; }

        public int UserId { get; set; }

        public bool IsFirstDataCenter { get; set; }

        public string FmisSvrAddress { get; set; }
    }

    internal sealed class AccountData
    {
        public string ItemCode { get; set; }

        public string Caption { get; set; }
    }

    internal sealed class ManagementObjectData
    {
        public string TypeId { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }
    }

    internal sealed class FetchFormulaData
    {
        public string FormulaId { get; set; }

        public string Bdssql { get; set; }

        public string Bdssqlzw { get; set; }
    }
}
