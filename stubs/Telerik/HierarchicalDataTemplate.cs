// Stands in for Telerik's HierarchicalDataTemplate (used as RadTreeView.ItemTemplate).
namespace Telerik.Windows.Controls
{
    public class HierarchicalDataTemplate : System.Windows.HierarchicalDataTemplate
    {
    }
}
