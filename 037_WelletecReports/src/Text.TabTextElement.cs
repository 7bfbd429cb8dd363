/*
 * Represents a tab as a blank gap reaching the next 10 mm stop after the current line width; the
 * gap has no height and writes back a plain tab character.
 */
using Welletec.Extensions;

namespace Welletec.Reports;

public class TabTextElement : TextElement
{
	private const double DEFAULT_ONE_TAB_SIZE_IN_MM = 10;
	//-----------------------------------------------------------------------------
	internal TabTextElement(Text text, double lineWidth) :
		base(text)
	{
		double width = DEFAULT_ONE_TAB_SIZE_IN_MM - lineWidth % DEFAULT_ONE_TAB_SIZE_IN_MM;
		if (width.AlmostEquals(0))
			width = DEFAULT_ONE_TAB_SIZE_IN_MM;

		Size = new Size(width, 0);
	}

	//-----------------------------------------------------------------------------
	internal TabTextElement(Text text, TabTextElement element) :
		base(text)
	{
		if (element == null) throw new ArgumentNullException(nameof(element));

		Size = element.Size;
	}
	//-----------------------------------------------------------------------------
	public override Size Size { get; }

	//-----------------------------------------------------------------------------
	public override List<TaggedTextElement> ToTaggedTextElements()
	{
		return new List<TaggedTextElement>
			   {
				   new TaggedTextRun { Text = "\t" }
			   };
	}
}
