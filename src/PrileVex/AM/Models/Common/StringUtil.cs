using System;

namespace PrileVex.AM.Models.Common
{
    public static class StringUtil
    {
        /// <summary>
        /// Whether the text (a date picker's text, in the current culture) is a date.
        /// </summary>
        public static bool IsValidDate(string text)
        {
            DateTime date;
            return DateTime.TryParse(text, out date);
        }

        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
