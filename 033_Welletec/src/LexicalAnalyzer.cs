/*
 * Turns a formula string into tokens one at a time, on demand. Each Next call skips spaces,
 * control characters and brace comments, then classifies the next character and writes the result
 * into CurrentLexeme. That Lexeme object is created once and overwritten in place by PutLexeme, so
 * a caller must copy any field it still needs before calling Next again. Past the end of the text,
 * every call yields an End lexeme positioned at the text length. A character outside the
 * recognised set raises InvalidOperationException with its position.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Welletec
{
    internal class LexicalAnalyzer
    {
        private readonly string _Expression;

        /// <summary>
        /// Index of the next unread character; it equals the text length once everything has been
        /// consumed.
        /// </summary>
        private int _CurrentPosition;

        public LexicalAnalyzer(string expr)
        {
            _CurrentPosition = 0;
            _Expression = expr;
            CurrentLexeme = new Lexeme();
            // Reads the first lexeme at once, so CurrentLexeme is valid as soon as the constructor
            // returns; an empty text gives End at position 0.
            Next();
        }

        public Lexeme CurrentLexeme { get; private set; }

        public void Next()
        {
            if (_CurrentPosition > _Expression.Length - 1)
            {
                PutLexeme(LexemeType.End, _CurrentPosition, string.Empty);
                return;
            }
            // Whitespace is skipped only when characters remain. ExtractLexeme checks for the end
            // again because skipping may consume the rest of the text, as in "1   ".
            SkipWhiteSpace();
            ExtractLexeme();
        }

        private void ExtractLexeme()
        {
            if (_CurrentPosition > _Expression.Length - 1)
            {
                PutLexeme(LexemeType.End, _CurrentPosition, string.Empty);
                return;
            }
            char c = _Expression[_CurrentPosition];
            // A token that starts with a digit is a number. No number can start with '.' or ',',
            // so ".5" fails as an invalid character.
            if (char.IsDigit(_Expression[_CurrentPosition]))
            {
                Number();
                return;
            }
            // A letter or '_' starts a word, which is either a keyword or an identifier.
            if (char.IsLetter(_Expression[_CurrentPosition]) || c == '_')
            {
                Word();
                return;
            }

            switch (c)
            {
                case '(':
                    PutLexeme(LexemeType.LeftBracket, _CurrentPosition, string.Empty);
                    break;
                case ')':
                    PutLexeme(LexemeType.RightBracket, _CurrentPosition, string.Empty);
                    break;
                case '*':
                    PutLexeme(LexemeType.Asterisk, _CurrentPosition, string.Empty);
                    break;
                case '+':
                    PutLexeme(LexemeType.Plus, _CurrentPosition, string.Empty);
                    break;
                case '-':
                    PutLexeme(LexemeType.Minus, _CurrentPosition, string.Empty);
                    break;
                case '/':
                    PutLexeme(LexemeType.Slash, _CurrentPosition, string.Empty);
                    break;
                case '<':
                    // '<' looks one character ahead for "<=" or "<>". On a match, this extra
                    // increment and the shared one after the switch together move past both
                    // characters.
                    if (_CurrentPosition < _Expression.Length - 1 && _Expression[_CurrentPosition + 1] == '=')
                    {
                        PutLexeme(LexemeType.LessOrEqual, _CurrentPosition, string.Empty);
                        _CurrentPosition++;
                    }
                    else if (_CurrentPosition < _Expression.Length - 1 && _Expression[_CurrentPosition + 1] == '>')
                    {
                        PutLexeme(LexemeType.NotEqual, _CurrentPosition, string.Empty);
                        _CurrentPosition++;
                    }
                    else
                    {
                        PutLexeme(LexemeType.Less, _CurrentPosition, string.Empty);
                    }
                    break;
                // '=' is always a single-character comparison. There is no "==" form, so "1==1"
                // fails when the second '=' reaches Base at position 2.
                case '=':
                    PutLexeme(LexemeType.Equal, _CurrentPosition, string.Empty);
                    break;
                case '>':
                    if (_CurrentPosition < _Expression.Length - 1 && _Expression[_CurrentPosition + 1] == '=')
                    {
                        PutLexeme(LexemeType.GreaterOrEqual, _CurrentPosition, string.Empty);
                        _CurrentPosition++;
                    }
                    else
                    {
                        PutLexeme(LexemeType.Greater, _CurrentPosition, string.Empty);
                    }
                    break;
                case '^':
                    PutLexeme(LexemeType.Cap, _CurrentPosition, string.Empty);
                    break;
                case ';':
                    PutLexeme(LexemeType.ListSeparator, _CurrentPosition, string.Empty);
                    break;
                // '!' is the postfix factorial; logical negation is the word 'not'.
                case '!':
                    PutLexeme(LexemeType.Factorial, _CurrentPosition, string.Empty);
                    break;
                default:
                    throw new InvalidOperationException("Invalid character in position " + _CurrentPosition.ToString(CultureInfo.InvariantCulture));
            }

            // Single-character tokens are consumed here; Number and Word returned earlier after
            // advancing the position themselves.
            _CurrentPosition++;
        }

        /// <summary>
        /// Scans digits, an optional fraction and an optional exponent, and stores the literal
        /// exactly as written, for example "1,5e-3". Each optional part is taken only when at least
        /// one digit follows it. Otherwise the position rewinds so that the separator or 'e' starts
        /// the next token: "5." yields "5" and then fails on '.', while "2e" yields "2" followed by
        /// the identifier "e".
        /// </summary>
        private void Number()
        {
            var pos = _CurrentPosition;
            do
            {
                _CurrentPosition++;
            }
            while (_CurrentPosition <= _Expression.Length - 1 && char.IsDigit(_Expression[_CurrentPosition]));

            if (_CurrentPosition <= _Expression.Length - 1)
            {
                // Both '.' and ',' are accepted as the decimal mark; Base maps ',' to '.' before
                // conversion.
                if (_Expression[_CurrentPosition] == '.' || _Expression[_CurrentPosition] == ',')
                {
                    _CurrentPosition++;
                    if (_CurrentPosition > _Expression.Length - 1 || !char.IsDigit(_Expression[_CurrentPosition]))
                    {
                        _CurrentPosition--;
                    }
                    else
                    {
                        do
                        {
                            _CurrentPosition++;
                        }
                        while (_CurrentPosition <= _Expression.Length - 1 && char.IsDigit(_Expression[_CurrentPosition]));
                    }
                }
            }
            if (_CurrentPosition <= _Expression.Length - 1)
            {
                if (_Expression[_CurrentPosition] == 'E' || _Expression[_CurrentPosition] == 'e')
                {
                    var currentPosition = _CurrentPosition;
                    _CurrentPosition++;

                    if (_CurrentPosition > _Expression.Length - 1)
                    {
                        _CurrentPosition = currentPosition;
                    }
                    else
                    {
                        if (_Expression[_CurrentPosition] == '+' || _Expression[_CurrentPosition] == '-')
                        {
                            _CurrentPosition++;
                        }
                        // A sign with no digit after it, as in "3e+", also rewinds to the 'e'.
                        if (_CurrentPosition > _Expression.Length - 1 || !char.IsDigit(_Expression[_CurrentPosition]))
                        {
                            _CurrentPosition = currentPosition;
                        }
                        else
                        {
                            do
                            {
                                _CurrentPosition++;
                            }
                            while (_CurrentPosition <= _Expression.Length - 1 && char.IsDigit(_Expression[_CurrentPosition]));
                        }
                    }
                }
            }

            PutLexeme(LexemeType.Number, pos, _Expression.Substring(pos, _CurrentPosition - pos));
        }

        /// <summary>
        /// Overwrites the single shared Lexeme rather than creating a new one.
        /// </summary>
        private void PutLexeme(LexemeType type, int position, string lexeme)
        {
            CurrentLexeme.Type = type;
            CurrentLexeme.Position = position;
            CurrentLexeme.Content = lexeme;
        }

        /// <summary>
        /// Skips spaces, control characters such as tabs and newlines, and comments from '{' to the
        /// next '}'. Comments do not nest, so the first '}' closes the comment.
        /// </summary>
        private void SkipWhiteSpace()
        {
            while (_CurrentPosition <= _Expression.Length - 1 && (_Expression[_CurrentPosition].ToString(CultureInfo.InvariantCulture) == " " || _Expression[_CurrentPosition].ToString(CultureInfo.InvariantCulture) == "{" || char.IsControl(_Expression[_CurrentPosition])))
            {
                if (_Expression[_CurrentPosition].ToString(CultureInfo.InvariantCulture) == "{")
                {
                    _CurrentPosition++;
                    while (_CurrentPosition <= _Expression.Length - 1 && _Expression[_CurrentPosition].ToString(CultureInfo.InvariantCulture) != "}")
                    {
                        _CurrentPosition++;
                    }
                    // Reaching the end without a '}' throws, so "1 {note" is rejected.
                    if (_CurrentPosition > _Expression.Length - 1)
                    {
                        throw new InvalidOperationException("Unterminated comment");
                    }
                    _CurrentPosition++;
                }
                else
                {
                    _CurrentPosition++;
                }
            }
        }

        /// <summary>
        /// Reads a run of letters, digits and '_' and maps it, ignoring case, to a keyword type.
        /// Keywords keep empty content, and any other word becomes an Identifier carrying its
        /// original spelling.
        /// </summary>
        private void Word()
        {
            var pos = _CurrentPosition;
            _CurrentPosition++;
            while (_CurrentPosition <= _Expression.Length - 1 && (char.IsLetter(_Expression[_CurrentPosition]) || char.IsDigit(_Expression[_CurrentPosition]) || _Expression[_CurrentPosition] == '_'))
            {
                _CurrentPosition++;
            }

            string word = _Expression.Substring(pos, _CurrentPosition - pos);

            // 'tg' and 'arctg' select tangent and its inverse. There is no 'tan' keyword, so "tan"
            // becomes an identifier.
            switch (word.ToLower())
            {
                case "or":
                    PutLexeme(LexemeType.Or, pos, string.Empty);
                    break;
                case "xor":
                    PutLexeme(LexemeType.Xor, pos, string.Empty);
                    break;
                case "div":
                    PutLexeme(LexemeType.Div, pos, string.Empty);
                    break;
                case "mod":
                    PutLexeme(LexemeType.Mod, pos, string.Empty);
                    break;
                case "and":
                    PutLexeme(LexemeType.And, pos, string.Empty);
                    break;
                case "not":
                    PutLexeme(LexemeType.Not, pos, string.Empty);
                    break;
                case "sin":
                    PutLexeme(LexemeType.Sin, pos, string.Empty);
                    break;
                case "cos":
                    PutLexeme(LexemeType.Cos, pos, string.Empty);
                    break;
                case "ln":
                    PutLexeme(LexemeType.Ln, pos, string.Empty);
                    break;
                case "log":
                    PutLexeme(LexemeType.Log, pos, string.Empty);
                    break;
                case "mean":
                    PutLexeme(LexemeType.Mean, pos, string.Empty);
                    break;
                case "arcsin":
                    PutLexeme(LexemeType.ASin, pos, string.Empty);
                    break;
                case "arccos":
                    PutLexeme(LexemeType.ACos, pos, string.Empty);
                    break;
                case "tg":
                    PutLexeme(LexemeType.Tan, pos, string.Empty);
                    break;
                case "arctg":
                    PutLexeme(LexemeType.ATan, pos, string.Empty);
                    break;
                case "sqrt":
                    PutLexeme(LexemeType.Sqrt, pos, string.Empty);
                    break;
                case "abs":
                    PutLexeme(LexemeType.Abs, pos, string.Empty);
                    break;
                case "min":
                    PutLexeme(LexemeType.Min, pos, string.Empty);
                    break;
                case "max":
                    PutLexeme(LexemeType.Max, pos, string.Empty);
                    break;
                case "exp":
                    PutLexeme(LexemeType.Exp, pos, string.Empty);
                    break;
                default:
                    // Unknown words, including "pi", pass through as identifiers, and the
                    // calculator resolves them to values.
                    PutLexeme(LexemeType.Identifier, pos, word);
                    break;
            }
        }
    }
}
