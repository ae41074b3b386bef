/*
 * Checks that interval text parses into open or closed ends, infinite flags and decimal bounds,
 * and prints back as the same text. Null text and text with a trailing space are both refused.
 */
using System;
using System.Globalization;
using System.Threading;
using PrileVex.AM.Rule.Helper;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    public class PartitionTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test runs under the invariant culture
        /// and 1.5 keeps its dot whatever culture the machine uses.
        /// </summary>
        public PartitionTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Theory]
        [InlineData("[0, 100)", false, false, 0, true, false, 100)]
        [InlineData("(1.5, 10]", true, false, 1.5, false, false, 10)]
        [InlineData("(-∞, +∞)", true, true, 0, true, true, 0)]
        public void IntervalTextRoundTrips(string text, bool leftOpen, bool leftInfinite, double left,
            bool rightOpen, bool rightInfinite, double right)
        {
            Partition partition = Partition.Parse(text);

            Assert.Equal(leftOpen, partition.IsLeftOpen);
            Assert.Equal(leftInfinite, partition.IsLeftInfinite);
            // The expected bound of an infinite end is 0, so (-∞, +∞) reads as zero on both sides.
            Assert.Equal((decimal)left, partition.LeftValue);
            Assert.Equal(rightOpen, partition.IsRightOpen);
            Assert.Equal(rightInfinite, partition.IsRightInfinite);
            Assert.Equal((decimal)right, partition.RightValue);
            Assert.Equal(text, partition.ToString());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("[0, 100) ")]
        public void InvalidIntervalTextIsRefused(string text)
        {
            Assert.Throws<Exception>(() => Partition.Parse(text));
        }
    }
}
