using System.Windows.Controls;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Project;
using PrileVex.AM.Models.Rule;

namespace PrileVex.AM.Rule.Helper
{
    /// <summary>
    /// 审计分区的工具类
    /// </summary>
    public class PartitionUtil
    {
    }
}
