using Welletec;
using Xunit;

namespace Welletec.Measurements.Tests;

public class CalculatorTests
{
    private static string Calc(string formula) => new Calculator().Calculate(formula);

    [Theory]
    [InlineData("2+3*4", "14")]
    [InlineData("2^3^2", "512")]
    [InlineData("-2^2", "-4")]
    [InlineData("(1+2)*3 {comment} - 1", "8")]
    [InlineData("7 div 2 + 7 mod 4 + (6 and 3) + (4 or 1) + (5 xor 1)", "17.5")]
    [InlineData("not 5 + 3!", "0")]
    [InlineData("log(8; 2) + mean(1; 2; 6) + max(1; 4) + sqrt(16)", "14")]
    [InlineData("1.5e2 + 2.5E-1", "150.25")]
    [InlineData("1<2", "True")]
    [InlineData("0.1+0.2=0.3", "False")]
    [InlineData("2 <> 3", "True")]
    public void EvaluatesByPrecedenceAndRules(string formula, string expected)
    {
        Assert.Equal(expected, Calc(formula));
    }

    [Fact]
    public void ReadsACommaAsTheDecimalMark()
    {
        Assert.Equal("2.5", Calc("1,5+1"));
    }

    [Fact]
    public void CalculatesAUnitFormulaWithVariablesAndPi()
    {
        var calculator = new Calculator();
        calculator.AddVariable("Param", 100);

        Assert.Equal("212", calculator.Calculate("Param*1.8+32"));
        Assert.Equal(Math.PI.ToString(System.Globalization.CultureInfo.InvariantCulture), calculator.Calculate("PI"));
        Assert.Throws<KeyNotFoundException>(() => calculator.Calculate("param"));
    }

    [Theory]
    [InlineData("1+", "Invalid character in position 2")]
    [InlineData("(1+2", "Expected ) in position 4")]
    [InlineData("1<2<3", "Invalid token in position 3")]
    [InlineData("sin(1; 2)", "Error in function sin in position 0 : function must have 1 argument(s)")]
    [InlineData("max 1", "Expected ( in position 4")]
    [InlineData("2 # 3", "Invalid character in position 2")]
    [InlineData("5.+1", "Invalid character in position 1")]
    [InlineData("1 {open", "Unterminated comment")]
    [InlineData("(-1)!", "Invalid argument of the factorial")]
    public void MalformedFormulaGivesTheCalculatorsError(string formula, string message)
    {
        var error = Assert.Throws<InvalidOperationException>(() => Calc(formula));

        Assert.Equal(message, error.Message);
    }

    [Fact]
    public void LexerSplitsNumbersWordsAndTwoCharacterOperators()
    {
        // "2e" is the number 2 and then the word "e"; keywords are matched in any case.
        var lexer = new LexicalAnalyzer("<= 2e x_1 >= Sin {c}");
        var types = new List<LexemeType>();
        for (; lexer.CurrentLexeme.Type != LexemeType.End; lexer.Next())
        {
            types.Add(lexer.CurrentLexeme.Type);
        }

        Assert.Equal([LexemeType.LessOrEqual, LexemeType.Number, LexemeType.Identifier, LexemeType.Identifier, LexemeType.GreaterOrEqual, LexemeType.Sin], types);
    }
}
