/*
 * Lays out a pair of stacked index runs, an upper and a lower one, as one text element. Each given
 * run becomes a RunTextElement scaled by the index font factor. The pair's box is derived from the
 * children's measured sizes plus fixed padding. The second constructor rebuilds the children
 * against another Text, and ToTaggedTextElements flattens them back to runs, top before bottom.
 */
namespace Welletec.Reports;

public class IndexesTextElement : TextElement
{
	/// <summary>
	/// Underline flag of the top run, or of the bottom run when there is no top run; when set,
	/// GetSize adds extra height.
	/// </summary>
	private readonly bool _IsUnderline;

	//-----------------------------------------------------------------------------
	public IndexesTextElement(Text text, TaggedTextRun topRun, TaggedTextRun bottomRun) :
		base(text)
	{
		double childrenIndexSizeFactor = topRun != null && bottomRun != null
			? RunTextElement.FULL_INDEX_FONTSIZE_FACTOR
			: RunTextElement.SINGLE_INDEX_FONTSIZE_FACTOR;

		if (topRun != null)
		{
			TopElement = new RunTextElement(text, topRun, childrenIndexSizeFactor);
			_IsUnderline = TopElement.IsUnderline;
		}

		if (bottomRun != null)
		{
			BottomElement = new RunTextElement(text, bottomRun, childrenIndexSizeFactor);
			_IsUnderline = topRun == null ? BottomElement.IsUnderline : _IsUnderline;
		}

		// GetSize reads _IsUnderline, so it must run after the flag is set above; the copy
		// constructor keeps the same order.
		Size = GetSize();
	}

	//-----------------------------------------------------------------------------
	public IndexesTextElement(Text text, IndexesTextElement element) :
		base(text)
	{
		if (element == null) throw new ArgumentNullException(nameof(element));

		if (element.TopElement != null)
			TopElement = new RunTextElement(text, element.TopElement);

		if (element.BottomElement != null)
			BottomElement = new RunTextElement(text, element.BottomElement);

		_IsUnderline = element._IsUnderline;

		Size = GetSize();
	}
	public RunTextElement TopElement { get; }
	public RunTextElement BottomElement { get; }
	public override Size Size { get; }
	public bool IsUnderline => _IsUnderline;

	//-----------------------------------------------------------------------------
	public override List<TaggedTextElement> ToTaggedTextElements()
	{
		List<TaggedTextElement> result = new List<TaggedTextElement>();

		if (TopElement != null)
			result.AddRange( TopElement.ToTaggedTextElements());

		if (BottomElement != null)
			result.AddRange(BottomElement.ToTaggedTextElements());

		return result;
	}

	//-----------------------------------------------------------------------------
	private Size GetSize()
	{
		Size result = new Size(0, 0);

		if (TopElement != null)
		{
			Size size = TopElement.Size;
			double sizeFactor = TopElement.IndexSizeFactor > 0.0 ? TopElement.IndexSizeFactor : RunTextElement.FULL_INDEX_FONTSIZE_FACTOR;

			// With only a top run, its height is divided by the factor to get the full line
			// height, e.g. 7 mm / 0.7 = 10 mm; with both runs present, the top height is doubled
			// to make room for two stacked rows.
			result = new Size(size.Width, BottomElement == null ? size.Height / sizeFactor : size.Height * 2);
		}

		if (BottomElement != null)
		{
			Size size = BottomElement.Size;
			double sizeFactor = BottomElement.IndexSizeFactor > 0.0 ? BottomElement.IndexSizeFactor : RunTextElement.FULL_INDEX_FONTSIZE_FACTOR;

			// Width is the wider of the two runs and height is the larger of the two derived
			// heights.
			result = new Size(Math.Max(result.Width, size.Width), Math.Max(result.Height, TopElement == null ? size.Height / sizeFactor : size.Height * 2));
		}

		if (result.Width != 0)
			result = new Size(result.Width + 2d.PixelsToMillimeters(), result.Height);

		if (result.Height != 0 && _IsUnderline)
			result = new Size(result.Width, result.Height + 2d.PixelsToMillimeters());

		return result;
	}
}
