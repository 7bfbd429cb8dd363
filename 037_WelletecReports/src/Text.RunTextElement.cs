/*
 * Holds one formatted run of text: its font, size, colour, style flags and string, copied from a
 * TaggedTextRun or from another run, and its size in millimetres measured through
 * TextUtils.MeasureText. At measuring time, font name and size fall back to the owning Text's
 * settings, and bold and italic merge with them. Super- and subscript runs are shrunk by
 * IndexSizeFactor. ToTaggedTextElements turns the element back into a single TaggedTextRun
 * carrying only the run's own settings.
 */
namespace Welletec.Reports;

public class RunTextElement : TextElement
{
	public const double FULL_INDEX_FONTSIZE_FACTOR = 0.7;
	public const double SINGLE_INDEX_FONTSIZE_FACTOR = 0.7;

	/// <param name="indexSizeFactor">Value between 0.0 to 1.0</param>
	internal RunTextElement(Text text, TaggedTextRun run, double indexSizeFactor = FULL_INDEX_FONTSIZE_FACTOR) :
		base(text)
	{
		if (run == null) throw new ArgumentNullException(nameof(run));

		FontName = run.FontFamily;
		FontSize = run.FontSize;
		// Clamped into 0..1, so 1.5 becomes 1.0 and -0.2 becomes 0.0; a zero factor is later
		// replaced by FULL_INDEX_FONTSIZE_FACTOR.
		IndexSizeFactor = Math.Max(Math.Min(indexSizeFactor, 1.0), 0.0);
		ForegroundColor = run.ForegroundColor;
		IsBold = run.IsBold;
		IsItalic = run.IsItalic;
		IsSubscript = run.IsSubscript;
		IsSuperscript = run.IsSuperscript;
		IsUnderline = run.IsUnderline;
		IsStrikethrough = run.IsStrikethrough;
		Value = run.Text;

		Size = GetSize();
	}

	//-----------------------------------------------------------------------------
	internal RunTextElement(Text text, RunTextElement element) :
		base(text)
	{
		if (element == null) throw new ArgumentNullException(nameof(element));

		FontName = element.FontName;
		FontSize = element.FontSize;
		IndexSizeFactor = element.IndexSizeFactor;
		ForegroundColor = element.ForegroundColor;
		IsBold = element.IsBold;
		IsItalic = element.IsItalic;
		IsSubscript = element.IsSubscript;
		IsSuperscript = element.IsSuperscript;
		// Underline from the new owning Text is merged in, while Size below is reused as measured
		// for the source element rather than measured again against the new Text.
		IsUnderline = element.IsUnderline || Text.IsUnderline;
		IsStrikethrough = element.IsStrikethrough;
		Value = element.Value;
		Size = element.Size;
	}

	//-----------------------------------------------------------------------------
	internal RunTextElement(Text text, RunTextElement element, string newText) :
		base(text)
	{
		if (element == null) throw new ArgumentNullException(nameof(element));

		FontName = element.FontName;
		FontSize = element.FontSize;
		IndexSizeFactor = element.IndexSizeFactor;
		ForegroundColor = element.ForegroundColor;
		IsBold = element.IsBold;
		IsItalic = element.IsItalic;
		IsSubscript = element.IsSubscript;
		IsSuperscript = element.IsSuperscript;
		IsUnderline = element.IsUnderline;
		IsStrikethrough = element.IsStrikethrough;
		// Same formatting with replaced text, so the size is measured again; underline is not
		// merged with the owning Text here.
		Value = newText;

		Size = GetSize();
	}

	//-----------------------------------------------------------------------------
	public string FontName { get; }
	public double FontSize { get; }
	public double IndexSizeFactor { get; }
	public int ForegroundColor { get; }
	public bool IsBold { get; }
	public bool IsItalic { get; }
	public bool IsStrikethrough { get; }
	public bool IsSubscript { get; }
	public bool IsSuperscript { get; }
	public bool IsUnderline { get; }
	public string Value { get; }
	public override Size Size { get; }

	//-----------------------------------------------------------------------------
	public override List<TaggedTextElement> ToTaggedTextElements()
	{
		return new List<TaggedTextElement>
			   {
				   new TaggedTextRun
				   {
					   Text = Value,
					   FontFamily = FontName,
					   FontSize = FontSize,
					   ForegroundColor = ForegroundColor,
					   IsBold = IsBold,
					   IsItalic = IsItalic,
					   IsStrikethrough = IsStrikethrough,
					   IsSubscript = IsSubscript,
					   IsSuperscript = IsSuperscript,
					   IsUnderline = IsUnderline,
				   }
			   };
	}

	//-----------------------------------------------------------------------------
	public double GetDisplayFontSize()
	{
		// Falls back from the run's size to the owning Text's size and then to
		// Globals.DEFAULT_FONT_SIZE whenever a size is zero or negative.
		double fontSize = FontSize > 0 ? FontSize : Text.FontSize > 0 ? Text.FontSize : Globals.DEFAULT_FONT_SIZE;
		if (IsSuperscript || IsSubscript)
		{
			// Example: size 12 as subscript with factor 0.7 gives ceiling(8.4) = 9, and the method
			// returns 9 * 1.3, about 11.7.
			fontSize = (float)Math.Ceiling(fontSize * (IndexSizeFactor > 0.0 ? IndexSizeFactor : FULL_INDEX_FONTSIZE_FACTOR));
		}

		return fontSize * 1.3f;
	}

	//-----------------------------------------------------------------------------
	private Size GetSize()
	{
		// The font name falls back the same way as the size, while bold and italic count when set
		// on either the run or the owning Text.
		string fontName = !string.IsNullOrEmpty(FontName) ? FontName : !string.IsNullOrEmpty(Text.FontName) ? Text.FontName : Globals.DEFAULT_FONT_NAME;
		double fontSize = GetDisplayFontSize();
		bool isBold = IsBold || Text.IsBold;
		bool isItalic = IsItalic || Text.IsItalic;

		Size result = TextUtils.MeasureText( Value, fontName, fontSize, isBold, isItalic);

		if (result.Width != 0 && (IsItalic || Text.IsItalic))
			result = new Size(result.Width + (float)(2 * fontSize / Globals.DEFAULT_FONT_SIZE), result.Height);

		// The MeasureText result is treated as pixels and converted to millimetres, the unit of
		// Size across these elements.
		return new Size(result.Width, result.Height).PixelsToMillimeters();
	}
}
