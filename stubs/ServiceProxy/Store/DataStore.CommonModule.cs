// Stands in for the application server's indicator table (指标).
using System.Collections.Generic;

namespace PrileVex.AM.ServiceProxy.Store
{
    internal class RatioRow
    {
        public string ratioId { get; set; }

        public string ratioName { get; set; }
    }

    internal partial class DataStore
    {
        public List<RatioRow> Ratios { get; set; } = new List<RatioRow>();
    }
}
