/*
 * Evaluates a text formula to a string by recursive descent over the tokens produced by
 * LexicalAnalyzer. Calculate builds one analyzer per call and drives the chain MathExpr → Term →
 * Factor → Base, where each level handles its own operators and calls the next level for operands,
 * so lower levels bind tighter. Func and the variable lookups are reached from Base. Variables
 * added through AddVariable persist across calls until ClearVariables empties them. Each level
 * reads the analyzer's current lexeme and calls Next only after consuming it, so every method
 * returns with the analyzer on the first lexeme it did not use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Welletec
{
    internal class Calculator
    {
        /// <summary>
        /// Culture used for every number conversion and for the plain numeric result, so '.' is the
        /// decimal mark whatever the thread's culture is.
        /// </summary>
        private readonly CultureInfo _ConversionCulture;
        /// <summary>
        /// Variable values keyed by identifier text; the default comparer makes names
        /// case-sensitive, so 'X' and 'x' are separate entries.
        /// </summary>
        private readonly Dictionary<string, double> _Variables;

        public Calculator()
        {
            _Variables = new Dictionary<string, double>();
            _ConversionCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the name is already present, so changing a
        /// value needs ClearVariables first. A variable named pi in any case is never read, because
        /// the lookup returns Math.PI before it consults the dictionary.
        /// </summary>
        public void AddVariable(string name, double value)
        {
            _Variables.Add(name, value);
        }

        /// <summary>
        /// Returns "True" or "False" when the formula holds one comparison, and otherwise the
        /// number in invariant form, so "3/2" gives "1.5". Only one comparison is accepted: in
        /// "1&lt;2&lt;3" the second MathExpr stops at the second '&lt;', which then fails the End
        /// check.
        /// </summary>
        public string Calculate(string formula)
        {
            // Null and empty both raise ArgumentNullException. A formula of only spaces gets past
            // this check and fails later in Base with an invalid-character error at its end
            // position, for example position 3 for "   ".
            if (string.IsNullOrEmpty(formula))
            {
                throw new ArgumentNullException(nameof(formula));
            }

            var result = string.Empty;

            // The constructor already reads the first lexeme, so MathExpr can inspect
            // CurrentLexeme immediately.
            var lexer = new LexicalAnalyzer(formula);

            var value = MathExpr(lexer);

            if (lexer.CurrentLexeme.Type == LexemeType.Equal ||
                lexer.CurrentLexeme.Type == LexemeType.Less ||
                lexer.CurrentLexeme.Type == LexemeType.Greater ||
                lexer.CurrentLexeme.Type == LexemeType.LessOrEqual ||
                lexer.CurrentLexeme.Type == LexemeType.GreaterOrEqual ||
                lexer.CurrentLexeme.Type == LexemeType.NotEqual)
            {
                // The type is copied before Next because the analyzer overwrites the same Lexeme
                // object in place.
                var lexemeKind = lexer.CurrentLexeme.Type;

                lexer.Next();

                switch (lexemeKind)
                {
                    case LexemeType.Equal:
                        // Equality is true only when the absolute difference is below
                        // double.Epsilon; NotEqual uses the mirrored test.
                        result = (Math.Abs(value - MathExpr(lexer)) < double.Epsilon).ToString();
                        break;
                    case LexemeType.Less:
                        result = (value < MathExpr(lexer)).ToString();
                        break;
                    case LexemeType.Greater:
                        result = (value > MathExpr(lexer)).ToString();
                        break;
                    case LexemeType.LessOrEqual:
                        result = (value <= MathExpr(lexer)).ToString();
                        break;
                    case LexemeType.GreaterOrEqual:
                        result = (value >= MathExpr(lexer)).ToString();
                        break;
                    case LexemeType.NotEqual:
                        result = (Math.Abs(value - MathExpr(lexer)) > double.Epsilon).ToString();
                        break;
                }
            }
            else
            {
                result = value.ToString(_ConversionCulture);
            }

            // This check runs after evaluation, so leftover input such as the second number in "1
            // 2" is reported, at position 2, only after the first part has been computed.
            if (lexer.CurrentLexeme.Type != LexemeType.End)
            {
                throw new InvalidOperationException("Invalid token in position " + lexer.CurrentLexeme.Position.ToString(CultureInfo.InvariantCulture));
            }

            return result;
        }

        public void ClearVariables()
        {
            _Variables.Clear();
        }

        /// <summary>
        /// Handles the operands that bind tightest: bracketed sub-expressions, function calls,
        /// identifiers and number literals. Anything else raises an invalid-character error at the
        /// lexeme's position, including an End reached too early, as in "2+", which fails at
        /// position 2.
        /// </summary>
        private double Base(LexicalAnalyzer lexicalAnalyzer)
        {
            double result;

            switch (lexicalAnalyzer.CurrentLexeme.Type)
            {
                // The bracket content is a full MathExpr, so "(1+2)*3" yields 9. A comparison
                // inside brackets, as in "(1<2)", fails with "Expected )" because MathExpr stops
                // at '<'.
                case LexemeType.LeftBracket:
                    lexicalAnalyzer.Next();
                    result = MathExpr(lexicalAnalyzer);
                    if (lexicalAnalyzer.CurrentLexeme.Type != LexemeType.RightBracket)
                    {
                        throw new InvalidOperationException(string.Format("Expected {0} in position {1}", ")", lexicalAnalyzer.CurrentLexeme.Position.ToString(CultureInfo.InvariantCulture)));
                    }
                    lexicalAnalyzer.Next();
                    break;
                // Func consumes the whole call, including its closing bracket.
                case LexemeType.Sqrt:
                case LexemeType.Sin:
                case LexemeType.ASin:
                case LexemeType.Cos:
                case LexemeType.ACos:
                case LexemeType.Tan:
                case LexemeType.ATan:
                case LexemeType.Exp:
                case LexemeType.Ln:
                case LexemeType.Log:
                case LexemeType.Abs:
                case LexemeType.Min:
                case LexemeType.Max:
                case LexemeType.Mean:
                    result = Func(lexicalAnalyzer);
                    break;
                case LexemeType.Identifier:
                    // GetVariableValue reads the current lexeme's content, so Next must come after
                    // it.
                    result = GetVariableValue(lexicalAnalyzer);
                    lexicalAnalyzer.Next();
                    break;
                case LexemeType.Number:
                    // The catch repeats the conversion on the lexeme as written, so a literal that
                    // fails to parse still throws.
                    try
                    {
                        // The lexer accepts ',' as a decimal mark, and the invariant culture reads
                        // ',' as a group separator, so ',' is mapped to '.' first. "1,5" is read as 1.5.
                        result = Convert.ToDouble(lexicalAnalyzer.CurrentLexeme.Content.Replace(',', '.'), _ConversionCulture);
                    }
                    catch
                    {
                        result = Convert.ToDouble(lexicalAnalyzer.CurrentLexeme.Content, _ConversionCulture);
                    }
                    lexicalAnalyzer.Next();
                    break;
                default:
                    throw new InvalidOperationException("Invalid character in position " + lexicalAnalyzer.CurrentLexeme.Position.ToString(CultureInfo.InvariantCulture));
            }

            return result;
        }

        /// <summary>
        /// Computes n! by repeated multiplication in double, so 5 gives 120 and 0 gives 1. From 171
        /// upward the product exceeds the double range and becomes positive infinity.
        /// </summary>
        private double Factorial(int n)
        {
            if (n < 0)
            {
                throw new InvalidOperationException("Invalid argument of the factorial");
            }

            double result = 1;
            if (n != 0)
            {
                for (int i = 1; i <= n; i++)
                {
                    result *= i;
                }
            }

            return result;
        }

        /// <summary>
        /// Handles the prefix signs and 'not', then a Base with an optional postfix '^' or '!'. The
        /// exponent is parsed by a recursive Factor, so powers group from the right: "2^3^2" is 2^9
        /// = 512, and "2^3!" is 2^6 = 64.
        /// </summary>
        private double Factor(LexicalAnalyzer lexicalAnalyzer)
        {
            double result;

            var lexemeKind = lexicalAnalyzer.CurrentLexeme.Type;

            switch (lexemeKind)
            {
                case LexemeType.Plus:
                    lexicalAnalyzer.Next();
                    return Factor(lexicalAnalyzer);
                case LexemeType.Minus:
                    lexicalAnalyzer.Next();
                    // The operand is a whole Factor, power included, so "-2^2" is -4.
                    return -1 * Factor(lexicalAnalyzer);
                case LexemeType.Not:
                    lexicalAnalyzer.Next();
                    // Truncates the operand toward zero, converts it to a 64-bit integer and flips
                    // all its bits, so "not 5" is -6 and "not 2.7" is ~2 = -3. NaN, infinity or
                    // values outside the decimal range make Convert.ToDecimal throw
                    // OverflowException.
                    return ~(Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(Factor(lexicalAnalyzer)))));
            }

            result = Base(lexicalAnalyzer);

            switch (lexicalAnalyzer.CurrentLexeme.Type)
            {
                case LexemeType.Cap:
                    lexicalAnalyzer.Next();
                    return Math.Pow(result, Factor(lexicalAnalyzer));
                case LexemeType.Factorial:
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // neighbour, so "2.5!" is 2! = 2 and "3.7!" is 4! = 24. Only one '!' is
                    // consumed here.
                    result = Convert.ToDouble(Factorial(Convert.ToInt32(result, _ConversionCulture)), _ConversionCulture);
                    lexicalAnalyzer.Next();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Parses name(arg; arg; ...) with ';' between arguments and a full MathExpr for each
        /// argument. It then checks that the count matches what the function expects and applies
        /// the function. Trigonometric functions work in radians, as Math does.
        /// </summary>
        private double Func(LexicalAnalyzer lexicalAnalyzer)
        {
            var lexemeKind = lexicalAnalyzer.CurrentLexeme.Type;

            var arguments = new List<double>();

            // Saved before Next so that count errors point at the function name rather than at the
            // closing bracket.
            var position = lexicalAnalyzer.CurrentLexeme.Position;
            lexicalAnalyzer.Next();

            if (lexicalAnalyzer.CurrentLexeme.Type != LexemeType.LeftBracket)
            {
                throw new InvalidOperationException(string.Format("Expected {0} in position {1}", "(", lexicalAnalyzer.CurrentLexeme.Position.ToString(CultureInfo.InvariantCulture)));
            }

            var paramCount = 0;
            // Each pass skips the '(' or ';' and reads one argument. "sin()" fails inside MathExpr
            // because ')' is not a valid operand.
            do
            {
                lexicalAnalyzer.Next();
                // Inserting at paramCount appends, so the arguments stay in source order.
                arguments.Insert(paramCount, MathExpr(lexicalAnalyzer));
                paramCount++;
            }
            while (lexicalAnalyzer.CurrentLexeme.Type == LexemeType.ListSeparator);

            // The loop ends on the first lexeme that is not ';', and that lexeme must be the
            // closing bracket.
            if (lexicalAnalyzer.CurrentLexeme.Type != LexemeType.RightBracket)
            {
                throw new InvalidOperationException(string.Format("Expected {0} in position {1}", ")", lexicalAnalyzer.CurrentLexeme.Position.ToString(CultureInfo.InvariantCulture)));
            }

            lexicalAnalyzer.Next();

            double result;

            switch (lexemeKind)
            {
                case LexemeType.Sin:
                    if (paramCount == 1)
                    {
                        result = Math.Sin(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "sin", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.Cos:
                    if (paramCount == 1)
                    {
                        result = Math.Cos(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "cos", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.ACos:
                    if (paramCount == 1)
                    {
                        result = Math.Acos(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "arccos", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.ASin:
                    if (paramCount == 1)
                    {
                        result = Math.Asin(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "arcsin", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.Exp:
                    if (paramCount == 1)
                    {
                        result = Math.Exp(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "exp", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.Tan:
                    if (paramCount == 1)
                    {
                        result = Math.Tan(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "tg", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.ATan:
                    if (paramCount == 1)
                    {
                        result = Math.Atan(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "arctg", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.Sqrt:
                    if (paramCount == 1)
                    {
                        result = Math.Sqrt(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "sqrt", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.Abs:
                    if (paramCount == 1)
                    {
                        result = Math.Abs(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "abs", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.Min:
                    if (paramCount == 2)
                    {
                        result = Math.Min(arguments[0], arguments[1]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "min", position.ToString(CultureInfo.InvariantCulture), "2"));
                    }
                    break;
                case LexemeType.Max:
                    if (paramCount == 2)
                    {
                        result = Math.Max(arguments[0], arguments[1]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "max", position.ToString(CultureInfo.InvariantCulture), "2"));
                    }
                    break;
                case LexemeType.Ln:
                    if (paramCount == 1)
                    {
                        result = Math.Log(arguments[0]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "ln", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                case LexemeType.Log:
                    if (paramCount == 2)
                    {
                        // Math.Log(a, b) is the logarithm of a in base b, so "log(8;2)" is 3.
                        result = Math.Log(arguments[0], arguments[1]);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "log", position.ToString(CultureInfo.InvariantCulture), "2"));
                    }
                    break;
                case LexemeType.Mean:
                    if (paramCount > 0)
                    {
                        // Sums the arguments in order and divides by their count: "mean(1;2;6)"
                        // gives 9 / 3 = 3.
                        result = arguments[0];
                        for (int paramIndex = 1; paramIndex <= paramCount - 1; paramIndex++)
                        {
                            result = result + arguments[paramIndex];
                        }

                        result /= paramCount;
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Error in function {0} in position {1} : function must have {2} argument(s)", "mean", position.ToString(CultureInfo.InvariantCulture), "1"));
                    }
                    break;
                default:
                    throw new InvalidOperationException("Calculation error");
            }

            return result;
        }

        private double GetVariableValue(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // An unknown name makes the indexer throw KeyNotFoundException, which Calculate does
            // not catch.
            return _Variables[name];
        }

        private double GetVariableValue(Lexeme lexeme)
        {
            if (lexeme == null)
            {
                throw new ArgumentNullException(nameof(lexeme));
            }

            // 'pi' in any letter case resolves to Math.PI before the dictionary is consulted.
            if (string.Compare(lexeme.Content, nameof(Math.PI), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return Math.PI;
            }

            return GetVariableValue(lexeme.Content);
        }

        private double GetVariableValue(LexicalAnalyzer lexicalAnalyzer)
        {
            if (lexicalAnalyzer == null)
            {
                throw new ArgumentNullException(nameof(lexicalAnalyzer));
            }

            return GetVariableValue(lexicalAnalyzer.CurrentLexeme);
        }

        /// <summary>
        /// Lowest-precedence level, applying '+', '-', 'or' and 'xor' from left to right over
        /// Terms. Because 'or' and 'xor' share this level with addition, "1 + 2 or 4" is (1+2) or 4
        /// = 7.
        /// </summary>
        private double MathExpr(LexicalAnalyzer lexicalAnalyzer)
        {
            var result = Term(lexicalAnalyzer);
            while (lexicalAnalyzer.CurrentLexeme.Type == LexemeType.Plus || lexicalAnalyzer.CurrentLexeme.Type == LexemeType.Minus || lexicalAnalyzer.CurrentLexeme.Type == LexemeType.Or || lexicalAnalyzer.CurrentLexeme.Type == LexemeType.Xor)
            {
                var lexemeKind = lexicalAnalyzer.CurrentLexeme.Type;
                lexicalAnalyzer.Next();

                if (lexemeKind == LexemeType.Plus)
                {
                    result += Term(lexicalAnalyzer);
                }
                else if (lexemeKind == LexemeType.Minus)
                {
                    result -= Term(lexicalAnalyzer);
                }
                else if (lexemeKind == LexemeType.Or)
                {
                    // Both sides are truncated toward zero and converted to long before the
                    // bitwise OR, so "5 or 3" is 7 and "5.9 or 3" is also 7. The long result is
                    // stored back as a double.
                    result = Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(result, _ConversionCulture))) | Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(Term(lexicalAnalyzer), _ConversionCulture)), _ConversionCulture);
                }
                else if (lexemeKind == LexemeType.Xor)
                {
                    // Uses the same conversion as 'or' but with exclusive OR, so "5 xor 3" is 6.
                    result = Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(result, _ConversionCulture))) ^ Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(Term(lexicalAnalyzer), _ConversionCulture)), _ConversionCulture);
                }
            }

            return result;
        }

        /// <summary>
        /// Middle level, applying '*', '/', 'div', 'mod' and 'and' from left to right over Factors,
        /// so in "2+3*4" MathExpr receives 12 as its second operand and returns 14.
        /// </summary>
        private double Term(LexicalAnalyzer lexicalAnalyzer)
        {
            var result = Factor(lexicalAnalyzer);
            while (lexicalAnalyzer.CurrentLexeme.Type == LexemeType.Asterisk || lexicalAnalyzer.CurrentLexeme.Type == LexemeType.Slash || lexicalAnalyzer.CurrentLexeme.Type == LexemeType.Div || lexicalAnalyzer.CurrentLexeme.Type == LexemeType.Mod || lexicalAnalyzer.CurrentLexeme.Type == LexemeType.And)
            {
                var lexemeKind = lexicalAnalyzer.CurrentLexeme.Type;
                lexicalAnalyzer.Next();

                switch (lexemeKind)
                {
                    case LexemeType.Asterisk:
                        result *= Factor(lexicalAnalyzer);
                        break;
                    case LexemeType.Slash:
                        // '/' is plain double division, so dividing by zero yields infinity or NaN
                        // rather than an exception.
                        result /= Factor(lexicalAnalyzer);
                        break;
                    case LexemeType.Div:
                        // Both operands are truncated toward zero and then divided as decimals,
                        // and the quotient is not truncated: "7.9 div 2.2" is 7 / 2 = 3.5. A right
                        // operand that truncates to zero, as in "5 div 0.5", throws
                        // DivideByZeroException.
                        result = Convert.ToDouble(decimal.Truncate(Convert.ToDecimal(result, _ConversionCulture)) / decimal.Truncate(Convert.ToDecimal(Factor(lexicalAnalyzer), _ConversionCulture)), _ConversionCulture);
                        break;
                    case LexemeType.Mod:
                        // Truncates both operands and takes the decimal remainder, whose sign
                        // follows the left operand: "7.9 mod 3.2" is 1 and "-7 mod 3" is -1.
                        result = Convert.ToDouble(decimal.Truncate(Convert.ToDecimal(result, _ConversionCulture)) % decimal.Truncate(Convert.ToDecimal(Factor(lexicalAnalyzer), _ConversionCulture)), _ConversionCulture);
                        break;
                    case LexemeType.And:
                        // Bitwise AND on the truncated 64-bit values, binding as tightly as '*':
                        // "6 and 3" is 2.
                        result = Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(result, _ConversionCulture))) & Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(Factor(lexicalAnalyzer), _ConversionCulture)), _ConversionCulture);
                        break;
                }
            }

            return result;
        }
    }
}
