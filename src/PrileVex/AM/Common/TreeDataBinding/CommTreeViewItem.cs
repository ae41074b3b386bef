/*
 * A RadTreeView item whose header is a CheckBox tagged with the item, so check handlers can get
 * from the sender back to its node.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace PrileVex.AM.Common.TreeDataBinding
{
    /// <summary>
    /// 带复选框的树节点，复选框的 Tag 为节点本身
    /// </summary>
    public class CommTreeViewItem : RadTreeViewItem
    {
        public CommTreeViewItem()
        {
            CheckBox = new CheckBox { Tag = this };
            Header = CheckBox;
        }

        public CheckBox CheckBox { get; private set; }
    }
}
