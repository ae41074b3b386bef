// Stands in for the application server's formula check (tokenizer, bracket/operator and result-type check).
using System;
using System.Collections.Generic;
using System.Globalization;
using PrileVex.AM.Models.Misc;

namespace PrileVex.AM.ServiceProxy.Helper
{
    internal static class FormulaCheck
    {
        private enum TokenKind
        {
            Item,
            Number,
            Arithmetic,
            Comparison,
            Logic,
            LeftBracket,
            RightBracket
        }

        private enum ValueKind
        {
            Number,
            Condition
        }

        private class Token
        {
            public TokenKind Kind;
            public string Text;
        }

        private class FormulaError : Exception
        {
            public FormulaError(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// 有效返回空串，否则返回原因。是否型（1）和清单核对（8）的结果须为判断条件，计算型（2）须为数值
        /// </summary>
        public static string Check(string formula, int expType)
        {
            try
            {
                List<Token> tokens = Tokenize(formula ?? string.Empty);
                if (tokens.Count == 0)
                {
                    return "表达式为空。";
                }
                ValueKind kind = new Parser(tokens).Parse();
                if ((expType == RuleUtil.RULE_TYPE_ANALYSE || expType == RuleUtil.RULE_TYPE_LIST) && kind != ValueKind.Condition)
                {
                    return "结果应为判断条件，请使用比较运算符。";
                }
                if (expType == RuleUtil.RULE_TYPE_CALC && kind != ValueKind.Number)
                {
                    return "结果应为数值，不能是判断条件。";
                }
                return string.Empty;
            }
            catch (FormulaError e)
            {
                return e.Message;
            }
        }

        private static List<Token> Tokenize(string formula)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < formula.Length)
            {
                char c = formula[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                {
                    int start = i;
                    while (i < formula.Length && ((formula[i] >= 'A' && formula[i] <= 'Z') || (formula[i] >= 'a' && formula[i] <= 'z')))
                    {
                        i++;
                    }
                    string word = formula.Substring(start, i - start);
                    string lower = word.ToLowerInvariant();
                    if (lower == "and" || lower == "or")
                    {
                        tokens.Add(new Token { Kind = TokenKind.Logic, Text = lower });
                    }
                    else if (word.Length <= 2 && word == word.ToUpperInvariant())
                    {
                        tokens.Add(new Token { Kind = TokenKind.Item, Text = word });
                    }
                    else
                    {
                        throw new FormulaError("无法识别的符号“" + word + "”。");
                    }
                }
                else if (char.IsDigit(c) || c == '.')
                {
                    int start = i;
                    while (i < formula.Length && (char.IsDigit(formula[i]) || formula[i] == '.'))
                    {
                        i++;
                    }
                    string number = formula.Substring(start, i - start);
                    decimal value;
                    if (!decimal.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
                    {
                        throw new FormulaError("“" + number + "”不是有效的数值。");
                    }
                    tokens.Add(new Token { Kind = TokenKind.Number, Text = number });
                }
                else
                {
                    string two = i + 1 < formula.Length ? formula.Substring(i, 2) : string.Empty;
                    if (two == "<=" || two == ">=" || two == "<>")
                    {
                        tokens.Add(new Token { Kind = TokenKind.Comparison, Text = two });
                        i += 2;
                        continue;
                    }
                    switch (c)
                    {
                        case '+':
                        case '-':
                        case '*':
                        case '/':
                            tokens.Add(new Token { Kind = TokenKind.Arithmetic, Text = c.ToString() });
                            break;
                        case '=':
                        case '<':
                        case '>':
                            tokens.Add(new Token { Kind = TokenKind.Comparison, Text = c.ToString() });
                            break;
                        case '(':
                            tokens.Add(new Token { Kind = TokenKind.LeftBracket, Text = "(" });
                            break;
                        case ')':
                            tokens.Add(new Token { Kind = TokenKind.RightBracket, Text = ")" });
                            break;
                        default:
                            throw new FormulaError("无法识别的字符“" + c + "”。");
                    }
                    i++;
                }
            }
            return tokens;
        }

        /// <summary>
        /// 优先级由低到高：or，and，比较，加减，乘除，正负号，括号
        /// </summary>
        private class Parser
        {
            private readonly List<Token> tokens;
            private int position;

            public Parser(List<Token> tokens)
            {
                this.tokens = tokens;
            }

            public ValueKind Parse()
            {
                ValueKind kind = ParseOr();
                if (position < tokens.Count)
                {
                    Token token = tokens[position];
                    if (token.Kind == TokenKind.RightBracket)
                    {
                        throw new FormulaError("多余的右括号“)”。");
                    }
                    throw new FormulaError("“" + tokens[position - 1].Text + "”与“" + token.Text + "”之间缺少运算符。");
                }
                return kind;
            }

            private ValueKind ParseOr()
            {
                ValueKind left = ParseAnd();
                while (Next(TokenKind.Logic, "or"))
                {
                    ValueKind right = ParseAnd();
                    RequireCondition(left, right, "or");
                    left = ValueKind.Condition;
                }
                return left;
            }

            private ValueKind ParseAnd()
            {
                ValueKind left = ParseComparison();
                while (Next(TokenKind.Logic, "and"))
                {
                    ValueKind right = ParseComparison();
                    RequireCondition(left, right, "and");
                    left = ValueKind.Condition;
                }
                return left;
            }

            private ValueKind ParseComparison()
            {
                ValueKind left = ParseSum();
                if (Peek(TokenKind.Comparison) == null)
                {
                    return left;
                }
                string op = tokens[position++].Text;
                ValueKind right = ParseSum();
                RequireNumber(left, right, op);
                if (Peek(TokenKind.Comparison) != null)
                {
                    throw new FormulaError("比较运算“" + op + "”与“" + tokens[position].Text + "”不能连用。");
                }
                return ValueKind.Condition;
            }

            private ValueKind ParseSum()
            {
                ValueKind left = ParseTerm();
                Token op;
                while ((op = Peek(TokenKind.Arithmetic)) != null && (op.Text == "+" || op.Text == "-"))
                {
                    position++;
                    ValueKind right = ParseTerm();
                    RequireNumber(left, right, op.Text);
                    left = ValueKind.Number;
                }
                return left;
            }

            private ValueKind ParseTerm()
            {
                ValueKind left = ParseUnary();
                Token op;
                while ((op = Peek(TokenKind.Arithmetic)) != null && (op.Text == "*" || op.Text == "/"))
                {
                    position++;
                    Token divisor = Peek(TokenKind.Number);
                    if (op.Text == "/" && divisor != null && decimal.Parse(divisor.Text, CultureInfo.InvariantCulture) == 0)
                    {
                        throw new FormulaError("除数不能为0。");
                    }
                    ValueKind right = ParseUnary();
                    RequireNumber(left, right, op.Text);
                    left = ValueKind.Number;
                }
                return left;
            }

            private ValueKind ParseUnary()
            {
                Token op = Peek(TokenKind.Arithmetic);
                if (op != null && (op.Text == "+" || op.Text == "-"))
                {
                    position++;
                    ValueKind operand = ParseUnary();
                    RequireNumber(operand, ValueKind.Number, op.Text);
                    return ValueKind.Number;
                }
                return ParsePrimary();
            }

            private ValueKind ParsePrimary()
            {
                if (position >= tokens.Count)
                {
                    throw new FormulaError("表达式不完整，“" + tokens[tokens.Count - 1].Text + "”后缺少运算对象。");
                }
                Token token = tokens[position++];
                switch (token.Kind)
                {
                    case TokenKind.Item:
                    case TokenKind.Number:
                        return ValueKind.Number;
                    case TokenKind.LeftBracket:
                        ValueKind kind = ParseOr();
                        if (!Next(TokenKind.RightBracket, ")"))
                        {
                            throw new FormulaError("缺少右括号“)”。");
                        }
                        return kind;
                    case TokenKind.RightBracket:
                        throw new FormulaError("括号内或“)”前缺少运算对象。");
                    default:
                        throw new FormulaError("运算符“" + token.Text + "”前缺少运算对象。");
                }
            }

            private Token Peek(TokenKind kind)
            {
                return position < tokens.Count && tokens[position].Kind == kind ? tokens[position] : null;
            }

            private bool Next(TokenKind kind, string text)
            {
                Token token = Peek(kind);
                if (token == null || token.Text != text)
                {
                    return false;
                }
                position++;
                return true;
            }

            private static void RequireCondition(ValueKind left, ValueKind right, string op)
            {
                if (left != ValueKind.Condition || right != ValueKind.Condition)
                {
                    throw new FormulaError("逻辑运算“" + op + "”两侧应为判断条件。");
                }
            }

            private static void RequireNumber(ValueKind left, ValueKind right, string op)
            {
                if (left != ValueKind.Number || right != ValueKind.Number)
                {
                    throw new FormulaError("运算“" + op + "”两侧应为数值。");
                }
            }
        }
    }
}
