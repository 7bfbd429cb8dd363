namespace Welletec
{
    /// <summary>
    /// Kinds of tokens produced by <see cref="LexicalAnalyzer"/>.
    /// </summary>
    internal enum LexemeType
    {
        End,
        Number,
        Identifier,
        LeftBracket,
        RightBracket,
        Plus,
        Minus,
        Asterisk,
        Slash,
        Cap,
        Factorial,
        ListSeparator,
        Equal,
        NotEqual,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual,
        Or,
        Xor,
        And,
        Not,
        Div,
        Mod,
        Sin,
        Cos,
        Tan,
        ASin,
        ACos,
        ATan,
        Sqrt,
        Abs,
        Exp,
        Ln,
        Log,
        Min,
        Max,
        Mean,
    }
}
