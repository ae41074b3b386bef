// Stands in for the application server's database: one in-memory store per data-centre address,
// seeded from Data/seed.json (copied beside the program). The tables are the public lists of the
// partial class DataStore, one file per group of services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using PrileVex.AM.Common.Context;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Store
{
    internal partial class DataStore
    {
        private static readonly object gate = new object();
        private static Dictionary<string, DataStore> stores;

        /// <summary>
        /// The store the service calls without an address go to: the data centre that
        /// SystemContextProxy switched to, else the local one.
        /// </summary>
        public static DataStore Current
        {
            get { return Get(SystemContextProxy.Instance.AppServer); }
        }

        /// <summary>
        /// The store of the data centre at that application-server address; null or "" is the local one.
        /// </summary>
        public static DataStore Get(string appServer)
        {
            lock (gate)
            {
                if (stores == null)
                {
                    string path = Path.Combine(AppContext.BaseDirectory, "Data", "seed.json");
                    JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                    stores = JsonSerializer.Deserialize<Dictionary<string, DataStore>>(File.ReadAllText(path), options);
                }
                DataStore store;
                if (!stores.TryGetValue(appServer ?? "", out store))
                {
                    throw new InvalidOperationException("无法连接应用服务：" + appServer);
                }
                return store;
            }
        }

        /// <summary>
        /// A copy for the client, unchanged, so the client's edits stay out of the store until saved.
        /// </summary>
        public static T Copy<T>(T item) where T : AbstractBusinessObject
        {
            if (item == null)
            {
                return null;
            }
            T copy = (T)item.Clone();
            copy.MergeChangeLog();
            return copy;
        }

        /// <summary>
        /// A new list of copies.
        /// </summary>
        public static BusinessDataSetObject<T> CopyList<T>(IEnumerable<T> items) where T : AbstractBusinessObject
        {
            BusinessDataSetObject<T> list = new BusinessDataSetObject<T>();
            foreach (T item in items)
            {
                list.list.Add(Copy(item));
            }
            return list;
        }
    }
}
