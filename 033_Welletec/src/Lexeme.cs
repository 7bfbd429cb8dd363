/*
 * Holds one token's kind, its start position in the formula and its text; only numbers and
 * identifiers carry text.
 */
using System;

namespace Welletec
{
    internal class Lexeme
    {
        public Lexeme()
            : this(LexemeType.End, 0, string.Empty) { }

        public Lexeme(LexemeType type, int pos, string content)
        {
            Type = type;
            Position = pos;
            Content = content;
        }
        public string Content { get; set; }
        public int Position { get; set; }
        public LexemeType Type { get; set; }
    }
}
