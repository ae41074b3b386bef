using System;
using System.Collections.Generic;
using PrileVex.AM.Rule.Helper;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    public class FormulaParserTests
    {
        [Fact]
        public void ParseThenUnparseKeepsItemsOperatorsAndKeywords()
        {
            string formula = "A + B * ( AA - C ) >= D and E <> F or G";
            List<string> elements = FormulaParser.ParseFormula(formula);

            Assert.Equal(new[] { "A", "+", "B", "*", "(", "AA", "-", "C", ")", ">=", "D", "and", "E", "<>", "F", "or", "G" }, elements);
            Assert.Equal(formula, FormulaParser.UnparseFormula(elements));
        }

        [Fact]
        public void TwoLetterLabelGivesOneToken()
        {
            Assert.Equal(new[] { "AA", "+", "B" }, FormulaParser.ParseFormula("AA + B"));
        }

        [Fact]
        public void NullFormulaGivesNoTokens()
        {
            Assert.Empty(FormulaParser.ParseFormula(null));
        }

        [Theory]
        [InlineData(1, "A")]
        [InlineData(26, "Z")]
        [InlineData(27, "AA")]
        [InlineData(53, "BA")]
        [InlineData(676, "YZ")]
        public void IntToOrderStringLabelsItems(int number, string label)
        {
            Assert.Equal(label, FormulaParser.IntToOrderString(number));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(677)]
        public void IntToOrderStringRefusesOutOfRange(int number)
        {
            Assert.Throws<Exception>(() => FormulaParser.IntToOrderString(number));
        }
    }
}
