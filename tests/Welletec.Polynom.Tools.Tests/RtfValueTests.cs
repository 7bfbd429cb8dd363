using Welletec.Polynom.Common;
using Xunit;

namespace Welletec.Polynom.Tools.Tests;

public class RtfValueTests
{
    [Fact]
    public void PlainText_ReadsBackFromItsRtf_AndParagraphWordsEndAtTheNextWord()
    {
        // Letters 128..255 keep their code under the declared 1251 page ("é", not "й").
        Assert.Equal("Café", "Café".ToRtf().ToPlainText());
        // \par followed by \pard: the second word is a control word, not text.
        Assert.Equal("a b", RtfValueTools.RtfToPlainText("{\\rtf1 a\\par\\pard b}"));
    }
}
