using System.Globalization;
using System.Threading;
using PrileVex.AM.Models.Common;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Rule;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    public class ModelRuleTests
    {
        public ModelRuleTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void CatalogNodeShowsTheCatalogImage()
        {
            TreeNodeInfo node = new TreeNodeInfo { nodeData = new RuleCatalog() };

            Assert.Equal("/images/AuditManagement/Tree/catalog.png", node.imageSource);
        }

        [Theory]
        [InlineData(false, "/images/AuditManagement/Tree/rule.png")]
        [InlineData(true, "/images/AuditManagement/Tree/rule_stop.png")]
        public void RuleNodeImageFollowsWhetherTheRuleIsStopped(bool isStop, string expected)
        {
            Models.Rule.Rule rule = new Models.Rule.Rule { isStop = isStop };
            TreeNodeInfo node = new TreeNodeInfo { nodeData = rule };

            Assert.Equal(expected, node.imageSource);
        }

        [Theory]
        [InlineData("2024-02-29", true)]
        [InlineData("2024/1/5", true)]
        [InlineData("2023-02-29", false)]
        [InlineData("2024-04-31", false)]
        [InlineData("abc", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsValidDateAcceptsOnlyRealDates(string text, bool expected)
        {
            Assert.Equal(expected, StringUtil.IsValidDate(text));
        }
    }
}
