// Stand-in for the RIA base library's helpers (the library can't be had).
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrileVex.RIA.Base.BO
{
    public static class BusinessObjectUtil
    {
        /// <summary>
        /// The meta description of a business-object type: here the type itself.
        /// </summary>
        public static Type GetMetaObjectFromType(Type type)
        {
            return type;
        }
    }

    public class BusinessObjectVisitor
    {
        public static readonly BusinessObjectVisitor Eventer = new BusinessObjectVisitor();

        /// <summary>
        /// Tells the object's listeners that the named property has a new value.
        /// </summary>
        public void afterSetValue(object businessObject, string propertyName, object value)
        {
            (businessObject as AbstractBusinessObject)?.RaisePropertyChanged(propertyName);
        }
    }
}

namespace PrileVex.RIA.Base.Util.BaseType
{
    public static class StringUtil
    {
        public static bool IsEmptyString(string value)
        {
            return value == null || value.Trim().Length == 0;
        }

        /// <summary>
        /// The length as the database stores it: a character outside ASCII takes two.
        /// </summary>
        public static int GetStringLength(string value)
        {
            int length = 0;
            foreach (char c in value ?? "")
            {
                length += c < 128 ? 1 : 2;
            }
            return length;
        }
    }
}

namespace PrileVex.RIA.Base.Util.Serilialier
{
    public static class JsonSerialize
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate
        };

        public static string ToJson(object value)
        {
            return JsonSerializer.Serialize(value, value.GetType(), options);
        }

        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}

namespace PrileVex.RIA.Base.Collection
{
    public interface Map
    {
        bool ContainsKey(string key);

        void Add(string key, object value);
    }

    public class HashMap : System.Collections.Generic.Dictionary<string, object>, Map
    {
    }
}
