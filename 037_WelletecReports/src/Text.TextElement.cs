/*
 * Base for the measurable pieces of a text line: each piece belongs to a non-null Text, reports a
 * Size and converts back to tagged elements.
 */
namespace Welletec.Reports;

public abstract class TextElement
{
	//-----------------------------------------------------------------------------
	protected TextElement(Text text)
	{
		Text = text ?? throw new ArgumentNullException(nameof(text));
	}

	//-----------------------------------------------------------------------------
	public Text Text { get; }
	public abstract Size Size { get; }
	public abstract List<TaggedTextElement> ToTaggedTextElements();
}
