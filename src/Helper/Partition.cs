/*
 * Represents a numeric interval whose ends can each be open or closed and finite or infinite, and
 * converts between that object and text such as "[1.5, 3)" or "(-∞, +∞)". Parse checks the whole
 * string against one regular expression. It then reads the bracket characters for openness and
 * splits on the comma to get the endpoint values. ToString writes the same shape back with a space
 * after the comma, which the pattern allows.
 */
using System;
using System.Text.RegularExpressions;

namespace PrileVex.AM.Rule.Helper
{
    public class Partition
    {
        /// <summary>
        /// Tokens shared by Parse, which tests the string's ends and endpoint text against them,
        /// and by ToString, which builds its output from them.
        /// </summary>
        public const string StrLeftOpen = "(";
        public const string StrLeftClose = "[";
        public const string StrRightOpen = ")";
        public const string StrRightClose = "]";
        public const string StrSplit = ",";
        public const string StrNegativeInfinite = "-∞";
        public const string StrPositiveInfinite = "+∞";

        /// <summary>
        /// 左端点是否开启
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is left open]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLeftOpen { get; set; }
        /// <summary>
        /// 左端点是否负无穷大
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is left infinite]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLeftInfinite { get; set; }
        /// <summary>
        /// 左端点值
        /// </summary>
        /// <value>
        /// The left start.
        /// </value>
        public decimal LeftValue { get; set; }
        /// <summary>
        /// 右端点是否开启
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is right open]; otherwise, <c>false</c>.
        /// </value>
        public bool IsRightOpen { get; set; }
        /// <summary>
        /// 右端点值
        /// </summary>
        /// <value>
        /// The right end.
        /// </value>
        public decimal RightValue { get; set; }
        /// <summary>
        /// 右端点是否正无穷大
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is right infinite]; otherwise, <c>false</c>.
        /// </value>
        public bool IsRightInfinite { get; set; }

        /// <summary>
        /// 将字符串解析为区间对象
        /// </summary>
        /// <param name="partitionString">The partition string.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">区间解析失败，\"{0}\"不是一个有效的区间表达式。</exception>
        public static Partition Parse(string partitionString)
        {
            // Null and empty input both fail here, and the message shows the word null in either
            // case.
            if (null == partitionString || partitionString.Length == 0)
            {
                throw new Exception(string.Format("区间解析失败，\"{0}\"不是一个有效的区间表达式。", "null"));
            }

            // Starts fully open and infinite on both sides; a side keeps these defaults unless its
            // text below says otherwise.
            Partition partition = new Partition
            {
                IsLeftInfinite = true,
                IsLeftOpen = true,
                LeftValue = 0,
                IsRightInfinite = true,
                IsRightOpen = true,
                RightValue = 0
            };

            // Left side is "(-∞" or an opening bracket with an optional sign, digits and point.
            // The sides are separated by a comma and at most one space. Right side is "+∞)" or
            // such a number with a closing bracket. So infinity is accepted only with round
            // brackets, and the digit parts may be empty.
            string pattern = @"(\(-∞|[\(\[]-?\d*\.?\d*), ?(\+∞\)|-?\d*\.?\d*[\)\]])";
            Regex reg = new Regex(pattern);
            Match m = reg.Match(partitionString);
            // Match is not anchored, so requiring the match length to equal the input length is
            // what makes the whole string, from its first character, the interval.
            if (null == m || m.Length != partitionString.Length)
            {
                throw new Exception(string.Format("区间解析失败，\"{0}\"不是一个有效的区间表达式。", partitionString));
            }

            #region 判断开闭区间
            if (partitionString.StartsWith(StrLeftClose))
            {
                partition.IsLeftOpen = false;
            }
            
            if (partitionString.EndsWith(StrRightClose))
            {
                partition.IsRightOpen = false;
            }
            #endregion

            #region 取出左右端点
            int splitIndex = partitionString.IndexOf(StrSplit);

            string leftStr = partitionString.Substring(1, splitIndex - 1).Trim();
            // The pattern admits one comma only. For "[1.5, 3)" (length 8) it is at 4, so leftStr
            // is Substring(1, 3) = "1.5" and rightStr is Substring(5, 2) = " 3", trimmed to "3".
            string rightStr = partitionString.Substring(splitIndex + 1, partitionString.Length - splitIndex - 1 - 1).Trim();

            if (!leftStr.Equals(StrNegativeInfinite))
            {
                partition.IsLeftInfinite = false;
                // An endpoint with no digits, as in "(, 1]", passes the pattern but reaches
                // Decimal.Parse as an empty string, which throws FormatException.
                partition.LeftValue = Decimal.Parse(leftStr);
            }

            if (!rightStr.Equals(StrPositiveInfinite))
            {
                partition.IsRightInfinite = false;
                partition.RightValue = Decimal.Parse(rightStr);
            }


            #endregion > 取出左右区间从、构建区间结果 <

            return partition;
        }

        public override string ToString()
        {
            string leftBracket = Partition.StrLeftClose;
            string leftPoint = Partition.StrNegativeInfinite;
            if (IsLeftOpen)
            {
                leftBracket = Partition.StrLeftOpen;
            }

            if (!IsLeftInfinite)
            {
                leftPoint = LeftValue.ToString();
            }

            string rightBracket = Partition.StrRightClose;
            string rightPoint = Partition.StrPositiveInfinite;
            if (IsRightOpen)
            {
                rightBracket = Partition.StrRightOpen;
            }

            if (!IsRightInfinite)
            {
                rightPoint = RightValue.ToString();
            }

            // Gives e.g. "(-∞, 2.5]"; each bracket comes from its open flag and each value from
            // its infinite flag.
            return string.Format("{0}{1}{2} {3}{4}", leftBracket, leftPoint, Partition.StrSplit, rightPoint, rightBracket);
        }

        private static void ThrowParseError(string partitionString)
        {
            throw new Exception(string.Format("区间解析失败，\"{0}\"不是一个有效的区间表达式。", partitionString));
        }
    }
}
