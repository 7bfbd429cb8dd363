/*
 * Scans a string by recursive descent. Position is a shared cursor that each Parse method advances
 * only on a match, returning a bool so that rules chain with && and ||. Group, Forward and
 * RestorePosition put the cursor back after a failed or lookahead rule. Expected turns a failed
 * rule into a ParserException, whose line and column CalcPosition derives from the cursor.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welletec.Plm.Common
{
    public class ParserException : Exception
    {
        public ParserException(string message, ParserPosition position)
            : base(message)
        {
            Position = position;
        }

        public ParserPosition Position { get; set; }
    }

    public class ParserPosition
    {
        public int Line { get; set; }

        public int Column { get; set; }

        public (int line, int column) ToTuple() => (Line, Column);
    }

    [System.Diagnostics.DebuggerDisplay("{DebugString}")]
    public class ParserBase
    {
        public string Buffer;

        public int Position;

        /// <summary>
        /// Captured once from Buffer; if Buffer is replaced, Length must be set too, or Eof and End
        /// go wrong.
        /// </summary>
        public int Length;

        public ParserBase(string buffer)
        {
            Buffer = buffer;
            Position = 0;
            Length = buffer.Length;
        }

        /// <summary>
        /// Not guarded: reading it at Eof throws IndexOutOfRangeException. The Parse methods test
        /// Eof first, while IsChar, IsAlpha, IsDigit and IsDigitOrAlpha expect the caller to have
        /// done so.
        /// </summary>
        public char Current { get { return Buffer[Position]; } }

        public int End { get { return Length; } }

        public bool Eof { get { return Position == Length; } }        

        public string GetParsed(int beginPosition)
        {
            return GetParsed(beginPosition, Position);
        }

        public string GetParsed(int beginPosition, int endPosition)
        {
            return Buffer.Substring(beginPosition, endPosition - beginPosition);
        }

        public string DebugString => Buffer.Substring(Position);

        bool IncPosition(bool b)
        {
            if (b)
            {
                Position++;
            }
            return b;
        }

        public bool IsChar(char c) => Current == c;

        /// <summary>
        /// Only ASCII letters and '_' count, so non-ASCII letters are not identifier chars.
        /// </summary>
        public bool IsAlpha()
        {
            var current = Current;
            if (current >= 'a' && current <= 'z' || current >= 'A' && current <= 'Z' || current == '_')
                return true;

            return false;
        }

        public bool IsDigit() => Current >= '0' && Current <= '9';

        public bool IsDigitOrAlpha()
        {
            var current = Current;
            if (current >= 'a' && current <= 'z' || current >= 'A' && current <= 'Z' || current == '_')
                return true;

            if (current >= '0' && current <= '9')
                return true;

            return false;
        }

        /// <summary>
        /// Returns true or throws, never false, so it can sit inside a &amp;&amp; chain as a point
        /// of no return.
        /// </summary>
        public bool Expected(bool ruleResult, string expectedMessage)
        {
            if (!ruleResult)
                ThrowParserException(expectedMessage);

            return true;
        }

        public bool Expected(Func<bool> rule, string expectedMessage) => Expected(rule(), expectedMessage);

        /// <summary>
        /// The Exception return type lets callers use it in expression position; the method itself
        /// always throws.
        /// </summary>
        public Exception ThrowParserException(string error) => throw new ParserException(error, CalcPosition(Position));

        public ParserPosition CalcPosition(int parserPosition)
        {
            var line = 1;
            var lineStartPosition = 0;
            if (parserPosition > Buffer.Length)
                parserPosition = Buffer.Length;
            for (var i = 0; i < parserPosition; i++)
                if (Buffer[i] == '\n')
                {
                    line++;
                    lineStartPosition = i + 1;
                }

            return new ParserPosition { Line = line, Column = parserPosition - lineStartPosition + 1 };
        }

        /// <summary>
        /// The wrapped rule has already run as the argument and may have consumed input; only its
        /// result is ignored.
        /// </summary>
        public static bool Optional(bool b) => true;

        public bool ParseAlpha() => !Eof && IncPosition(IsAlpha());

        public bool ParseDigit() => !Eof && IncPosition(IsDigit());

        public bool ParseDigitOrAlpha() => !Eof && IncPosition(IsDigitOrAlpha());

        public bool ParseAny() => IncPosition(!Eof);

        public bool ParseAnyExcept(char c1) => IncPosition(!Eof && !IsChar(c1));

        public bool ParseAnyExcept(params char[] exceptList)
        {
            if (Eof)
                return false;

            if (exceptList.Contains(Current))
                return false;

            return IncPosition(true);
        }

        public bool ParseChar(char c) => IncPosition(!Eof && c == Current);

        public bool ParseChar(params char[] cs)
        {
            if (Eof)
                return false;

            var current = Current;
            foreach (var c in cs)
                if (c == current)
                    return IncPosition(true);

            return false;
        }

        /// <summary>
        /// Only space and tab count here; line breaks go through ParseNewLine.
        /// </summary>
        public bool ParseSpace() => ParseChar(' ') || ParseChar('\t');

        public bool SkipSpaces()
        {
            var ret = ParseSpace();
            if (ret)
                while (ParseSpace())
                {
                }

            return ret;
        }

        /// <summary>
        /// Accepts "\n" or "\r\n". A lone '\r' is consumed and then given back, so the call fails
        /// without moving.
        /// </summary>
        public bool ParseNewLine()
        {
            var p = Position;
            ParseChar('\r');
            var result = ParseChar('\n');
            if (!result)
                Position = p;

            return result;
        }

        /// <summary>
        /// Skips spaces, then requires at least one line break, after which any mix of spaces and
        /// breaks is consumed. Without a break, the skipped spaces are restored and the result is
        /// false.
        /// </summary>
        public bool SkipNewLines()
        {
            var position = Position;
            while (ParseSpace())
            {
            }

            if (!ParseNewLine())
            {
                Position = position;
                return false;
            }
            while (ParseSpace() || ParseNewLine())
            {
            }

            return true;
        }

        public bool ParseBlank() => ParseSpace() || ParseNewLine();

        public bool SkipBlanks()
        {
            var ret = ParseBlank();
            if (ret)
                while (ParseBlank())
                {
                }

            return ret;
        }

        public bool ParseStr(string s, bool ignoreCase = false)
        {
            // Compares at most s.Length chars from Position, using the current culture's
            // comparison rules; when less text than s remains, the compare fails.
            if (string.Compare(Buffer, Position, s, 0, s.Length, ignoreCase) == 0)
            {
                Position += s.Length;
                return true;
            }

            return false;
        }

        public bool ParseStringLiteral(char startEndSymbol, out string result) 
            => ParseQuotedLiteral(startEndSymbol, startEndSymbol, out result);

        /// <summary>
        /// There are no escapes: the literal ends at the first endSymbol, and a line break or end
        /// of text before it throws. The result excludes both delimiters, e.g. 'abc' with quote '
        /// gives abc and leaves Position after the closing quote.
        /// </summary>
        public bool ParseQuotedLiteral(char startSymbol, char endSymbol, out string result)
        {
            result = null;
            if (!ParseChar(startSymbol))
                return false;
            var tempPos = Position;
            while (true)
            {
                if (Eof || Current == '\r' || Current == '\n')
                    ThrowParserException("end of string symbol expected");

                if (Current == endSymbol)
                    break;

                Position++;
            }

            result = GetParsed(tempPos);
            Position++;
            return true;
        }

        /// <summary>
        /// An identifier is a letter or '_' followed by letters, digits or '_', e.g. "_a1+" yields
        /// "_a1" and stops at '+'.
        /// </summary>
        public bool ParseIdent(out string ident)
        {
            ident = null;
            var tempPos = Position;
            if (ParseAlpha())
            {
                while (ParseDigitOrAlpha())
                {
                }

                ident = GetParsed(tempPos);
                return true;
            }

            return false;
        }

        public bool ParseDigits(out int number)
        {
            number = 0;
            var tempPos = Position;
            if (ParseDigit())
            {
                while (ParseDigit())
                {
                }

                // Only digits are taken, so there is never a sign, but a run beyond int range
                // makes int.Parse throw OverflowException.
                number = int.Parse(GetParsed(tempPos));
                return true;
            }

            return false;
        }

        #region Группировка правил

        /// <summary>
        /// Always succeeds; the rule must consume input whenever it returns true, or the loop never
        /// ends.
        /// </summary>
        public static bool ZeroOrMore(Func<bool> rule)
        {
            while (rule())
            {
            }
            return true;
        }

        public static bool OneOrMore(Func<bool> rule)
        {
            if (!rule())
                return false;
            while (rule())
            {
            }
            return true;
        }

        /// <summary>
        /// Restores the cursor when the rule fails, so a partial match is undone before the next
        /// alternative is tried.
        /// </summary>
        public bool Group(Func<bool> rule)
        {
            var position = Position;
            var b = rule();
            if (!b)
            {
                Position = position;
            }
            return b;
        }

        /// <summary>
        /// The action gets the matched text and runs only on success.
        /// </summary>
        public bool Group(Func<bool> rule, Action<string> action)
        {
            var position = Position;
            var b = rule();
            if (b)
            {
                action(GetParsed(position));
                return b;
            }
            Position = position;
            return b;
        }

        /// <summary>
        /// On failure, value keeps whatever it held before.
        /// </summary>
        public bool Group(Func<bool> rule, ref string value)
        {
            var position = Position;
            var b = rule();
            if (b)
            {
                value = GetParsed(position);
                return b;
            }
            Position = position;
            return b;
        }

        /// <summary>
        /// Lookahead: reports whether the rule matches here, but always puts the cursor back.
        /// </summary>
        public bool Forward(Func<bool> rule)
        {
            var position = Position;
            var b = rule();
            Position = position;
            return b;
        }

        /// <summary>
        /// For hand-built sequences: pass a saved position with the combined result to undo the
        /// cursor on failure.
        /// </summary>
        public bool RestorePosition(bool success, int position)
        {
            if (!success)
            {
                Position = position;
            }
            return success;
        }

        #endregion

    }
}
