/*
 * Splits a formula string into operator, keyword and uppercase-led tokens, joins token lists back
 * into space-separated text, and turns numbers into letter labels. The public ParseFormula hands a
 * fresh list to the private scanner, and IntToOrderString builds its labels from IntToOrderChar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PrileVex.AM.Rule.Helper {
    public class FormulaParser {
        //默认不包含函数;
        public static List<string> ParseFormula(string formula) {
            List<string> elementList = new List<string>();
            // A null formula yields an empty list rather than an exception.
            if (formula == null)
                return elementList;
            else
                return FormulaParser.ParseFormula(formula, elementList);
        }

        //按照顺序把元素组装到公式
        public static string UnparseFormula(List<string> elementList) {
            StringBuilder formula = new StringBuilder();
            // Tokens get one space between them and none at the end, so ["A","+","B"] becomes "A +
            // B"; an empty list yields "".
            for (int i = 0; i < elementList.Count; i++) {
                formula.Append(elementList[i]);
                if (i + 1 < elementList.Count) {
                    formula.Append(" ");
                }
            }
            return formula.ToString();
        }

        //将公式字符串中的记录的考核项格式转化为字母排序的格式
        // int: 1-676
        public static string IntToOrderString(int arg) {
            if (arg < 1 || arg > 676) {
                throw new Exception("[FormulaParser.IntToOrderString]数值必须在1-676[26x26]之间");
            }
            String orderStr;
            if (arg > 26) {
                // Integer division already floors; for 28, 27/26=1 gives 'A' and (27%26)+1=2 gives
                // 'B', so "AB".
                int preChar = (int)Math.Floor((double)((arg - 1) / 26));
                int suffChar = ((arg - 1) % 26) + 1;
                orderStr = IntToOrderChar(preChar).ToString() + IntToOrderChar(suffChar).ToString();
            } else {
                orderStr = IntToOrderChar(arg).ToString();
            }
            return orderStr;
        }

        // 将公式分解为字符的list [可以类比为词法分析]
        private static List<string> ParseFormula(string formula, List<string> elementList) {
            for (int i = 0; i < formula.Length; i++) {
                String remainChar = formula.Substring(i, Math.Min(2, formula.Length - i));
                String remainThree = formula.Substring(i, Math.Min(3, formula.Length - i));

                // After "and" the index sits on 'd'; the checks below add nothing for it, and the
                // loop increment moves past.
                if (remainThree.Equals("and")) {
                    elementList.Add(remainThree);
                    i += 2;
                }

                // Two-character operators are tested before single characters so "<=" is not split
                // into "<" and "=".
                if (remainChar.Equals("<=") ||
                          remainChar.Equals(">=") ||
                          remainChar.Equals("<>") ||
                          remainChar.Equals("or")) {
                    elementList.Add(remainChar);
                    i++;
                    continue;
                } else {
                    char c = formula[i];
                    if ("+-*/()=<>".IndexOf(c) >= 0) {
                        elementList.Add(c.ToString());
                    } else if (Char.IsUpper(c)) {
                        elementList.Add(remainChar.Trim());
                        i++;
                    }
                }
            }
            return elementList;
        }

        //将int类型的变量按照1-26转化为A~Z的字母
        private static char IntToOrderChar(int arg) {
            if (arg < 1 || arg > 26) {
                throw new Exception("[FormulaParser.IntToOrderChar]数值必须在1-26之间");
            }
            // 65 is 'A', so 1 maps to 'A' and 26 to 'Z'.
            return (char)(64 + arg);
        }
    }
}
