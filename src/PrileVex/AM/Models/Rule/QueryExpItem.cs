using System.Linq;
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// One part of a query condition being edited: a condition or an operator.
    /// </summary>
    public class QueryExpItem : AbstractBusinessObject
    {
        // the part as XML ("<queryCon>...</queryCon>")
        public string queryExp { get; set; }

        // "0" condition, "1" operator, read from queryExp
        public string type
        {
            get { return Value("type"); }
        }

        // an operator shows its name; a condition its filled parts, e.g. "摘要 类似于 付款 借 科目 包括 库存现金"
        public string queryExpDispName
        {
            get
            {
                if (type != "0")
                {
                    return Value("operatorName");
                }
                string[] parts =
                {
                    Field("摘要", "zyOperatorName", "zyContent"),
                    Value("jdDireName"),
                    Field("科目", "kmOperatorName", "kmContent"),
                    Field("管理对象", "gldxOperatorName", "gldxContent"),
                    Field("金额", "jeOperatorName", "jeContent")
                };
                return string.Join(" ", parts.Where(part => part.Length > 0));
            }
        }

        private string Field(string label, string operatorKey, string contentKey)
        {
            string operatorName = Value(operatorKey);
            return operatorName.Length == 0 ? string.Empty : label + " " + operatorName + " " + Value(contentKey);
        }

        // the text between <key> and </key>, "" when absent
        private string Value(string key)
        {
            string text = queryExp ?? string.Empty;
            int start = text.IndexOf("<" + key + ">");
            int end = text.IndexOf("</" + key + ">");
            return start < 0 || end < start ? string.Empty : text.Substring(start + key.Length + 2, end - start - key.Length - 2);
        }
    }
}
