/*
 * Pairs a key with display text; ToString returns the text, so a control with no display path
 * shows it.
 */
namespace PrileVex.AM.Common.Dictionary
{
    /// <summary>
    /// 下拉框的一项：值与显示的文字
    /// </summary>
    public class KeyStringObjectPair
    {
        public string Key { get; set; }

        public string ValueString { get; set; }

        public override string ToString()
        {
            return ValueString;
        }
    }
}
