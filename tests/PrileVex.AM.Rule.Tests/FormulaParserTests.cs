/*
 * Exercises the static formula helper: a formula splits into items, operators, brackets and the
 * and/or keywords and joins back to identical text, a null formula yields an empty list, and label
 * conversion maps 26 to Z and 676 to YZ but throws for 677.
 */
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
        public void NullFormulaGivesNoTokens()
        {
            Assert.Empty(FormulaParser.ParseFormula(null));
        }

        [Theory]
        [InlineData(26, "Z")]
        [InlineData(676, "YZ")]
        public void IntToOrderStringLabelsItems(int number, string label)
        {
            Assert.Equal(label, FormulaParser.IntToOrderString(number));
        }

        [Fact]
        public void IntToOrderStringRefusesOutOfRange()
        {
            // Assert.Throws demands exactly System.Exception, so a derived exception type thrown
            // here would fail the test.
            Assert.Throws<Exception>(() => FormulaParser.IntToOrderString(677));
        }
    }
}
