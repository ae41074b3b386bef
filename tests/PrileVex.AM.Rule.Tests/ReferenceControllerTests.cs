using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Reference.Controller;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    public class ReferenceControllerTests
    {
        private readonly ReferenceController controller = new ReferenceController();

        [Fact]
        public void ReferenceWithNameAndCompanyPasses()
        {
            Assert.Null(controller.CheckReference(MakeReference("REF001", "库存现金限额", true, false)));
        }

        [Theory]
        [InlineData("")]
        [InlineData("  ")]
        [InlineData(null)]
        public void BlankNameIsRefused(string name)
        {
            Assert.Equal("参照名称不能为空。", controller.CheckReference(MakeReference("REF001", name, true, false)));
        }

        [Fact]
        public void NameOfAnotherReferenceIsRefused()
        {
            Assert.Equal("参照名称“库存现金限额”已存在。", controller.CheckReference(MakeReference("REF002", "库存现金限额", true, false)));
        }

        [Fact]
        public void ReferenceWithoutValuesIsRefused()
        {
            Models.Rule.Reference reference = MakeReference("REF001", "库存现金限额", true, false);
            reference.referenceValueList.list.Clear();

            Assert.Equal("请至少添加一个参照值。", controller.CheckReference(reference));
        }

        [Fact]
        public void ValueWithoutCompanyAndRangeIsRefused()
        {
            Models.Rule.Reference reference = MakeReference("REF001", "库存现金限额", true, false);
            reference.referenceValueList.list.Add(new ReferenceValue());

            Assert.Equal("第2个参照值没有适用公司或适用范围。", controller.CheckReference(reference));
        }

        [Fact]
        public void ValueWithRangeOnlyPasses()
        {
            Assert.Null(controller.CheckReference(MakeReference("NEWREF", "新参照", false, true)));
        }

        private static Models.Rule.Reference MakeReference(string id, string name, bool withCompany, bool withRange)
        {
            ReferenceValue value = new ReferenceValue();
            if (withCompany)
            {
                value.companyList.list.Add(new Company { companyId = "C001", companyName = "总部" });
            }
            if (withRange)
            {
                value.applyRange = new ApplyRange { rangeId = "AR01", rangeDes = "华东区域" };
            }
            Models.Rule.Reference reference = new Models.Rule.Reference { referenceId = id, referenceName = name };
            reference.referenceValueList.list.Add(value);
            return reference;
        }
    }
}
