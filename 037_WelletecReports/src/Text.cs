/*
 * Keeps a tagged text string together with its formatting parameters and turns it, on demand, into
 * a list of measured TextLine objects, wrapped to the container's width when WrapText is set.
 * Property changes that reach the overridden OnPropertyChanged drop the cached lines, and font
 * changes also refresh a basic line height taken from a static cache shared by all instances. A
 * container Changed event drops the lines as well. The Cut methods consume content from the front
 * of the line list and then rebuild _Value from what is left, while GetLinesBySize fits lines into
 * a box without changing the text.
 */
using System.Collections.Concurrent;
using Welletec.Extensions;
using Welletec.Pdf;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports;

public class Text : ObservableObject
{
	/// <summary>
	/// Line separator used both when normalising Value and when joining the remaining lines after a
	/// cut.
	/// </summary>
	public static readonly string NewLine = "\r\n";

	/// <summary>
	/// Shared across all Text instances and threads; keyed by display font size times ten
	/// (rounded), font name, bold and italic, and holding a measured height in pixels.
	/// </summary>
	private static readonly ConcurrentDictionary<(int linesHeight, string fontName, bool isBold, bool isItalic), double> _BasicHeightCache = new();
	private readonly TextParameters _Parameters;
	private string _Value;
	/// <summary>
	/// Null means stale; Lines rebuilds it from _Value on next access.
	/// </summary>
	private List<TextLine> _Lines;
	/// <summary>
	/// Zero means not yet computed; GetBasicHeight fills it lazily.
	/// </summary>
	private double _BasicHeight;

	//-----------------------------------------------------------------------------
	public Text()
	{
		// Without a container the allowable width is infinite, so no line is ever wrapped and
		// nothing rebuilds lines on container changes.
		Container = null;

		_Parameters = new TextParameters();
		_Value = string.Empty;
	}

	//-----------------------------------------------------------------------------
	public Text(IContentContainer container)
	{
		Container = container ?? throw new ArgumentNullException(nameof(container));

		_Parameters = new TextParameters();
		_Value = string.Empty;

		// The wrap width depends on the container's size, so any container change drops the cached
		// lines.
		container.Changed += (_, _) => RebuildLines();
	}

	//-----------------------------------------------------------------------------
	internal Text(DataModels.Text data, IContentContainer container)
	{
		if (data == null) throw new ArgumentNullException(nameof(data));

		Container = container ?? throw new ArgumentNullException(nameof(container));

		_Parameters = new TextParameters(data.Parameters);
		_Value = data.Value;

		container.Changed += (_, _) => RebuildLines();
	}

	//-----------------------------------------------------------------------------
	public IContentContainer Container { get; }
	public string Value
	{
		get => _Value;
		set
		{
			// Value must not be null; every line ending is rewritten as CR LF, so a bare line feed
			// becomes CR LF.
			value = value.ReplaceLineEndings(NewLine);
			SetField(ref _Value, value );
		}
	}
	public string FontName
	{
		get => _Parameters.FontName;
		set => SetField(v => _Parameters.FontName = v, _Parameters.FontName, value );
	}
	public double FontSize
	{
		get => _Parameters.FontSize;
		set => SetField(v => _Parameters.FontSize = v, _Parameters.FontSize, value );
	}
	public HorizontalAlignment HorizontalAlignment
	{
		get => _Parameters.HorizontalAlignment;
		set => SetField(v => _Parameters.HorizontalAlignment = v, _Parameters.HorizontalAlignment, value );
	}
	public VerticalAlignment VerticalAlignment
	{
		get => _Parameters.VerticalAlignment;
		set => SetField(v => _Parameters.VerticalAlignment = v, _Parameters.VerticalAlignment, value );
	}
	public double LineHeight
	{
		get => _Parameters.LineHeight;
		set => SetField(v => _Parameters.LineHeight = v, _Parameters.LineHeight, value );
	}
	public Thickness Margin
	{
		get => _Parameters.Margin;
		set => SetField(v => _Parameters.Margin = v, _Parameters.Margin, value );
	}
	public double Angle
	{
		get => _Parameters.Angle;
		set => SetField(v => _Parameters.Angle = v, _Parameters.Angle, value );
	}
	public uint Color
	{
		get => _Parameters.Color;
		set => SetField(v => _Parameters.Color = v, _Parameters.Color, value );
	}

	public bool IsBold
	{
		get => _Parameters.IsBold;
		set => SetField(v => _Parameters.IsBold = v, _Parameters.IsBold, value );
	}
	public bool IsItalic
	{
		get => _Parameters.IsItalic;
		set => SetField(v => _Parameters.IsItalic = v, _Parameters.IsItalic, value );
	}
	public bool IsStrikethrough
	{
		get => _Parameters.IsStrikethrough;
		set => SetField(v => _Parameters.IsStrikethrough = v, _Parameters.IsStrikethrough, value );
	}
	public bool IsUnderline
	{
		get => _Parameters.IsUnderline;
		set => SetField(v => _Parameters.IsUnderline = v, _Parameters.IsUnderline, value );
	}
	public bool WrapText
	{
		get => _Parameters.WrapText;
		set => SetField(v => _Parameters.WrapText = v, _Parameters.WrapText, value );
	}
	/// <summary>
	/// Built lazily on first read; the Cut methods edit this same list in place.
	/// </summary>
	public IReadOnlyList<TextLine> Lines => _Lines ??= SplitByLines();
	public bool IsEmpty => string.IsNullOrEmpty(_Value);

	//-----------------------------------------------------------------------------
	public void CopyTo(Text text)
	{
		if (text == null) throw new ArgumentNullException(nameof(text));

		// Parameters and value are copied; the target's lines are dropped and rebuilt later
		// against its own container width.
		_Parameters.CopyTo(text._Parameters);

		text._Value = _Value;
		text._Lines = null;
		// The empty property name makes the target recompute its basic height as well as rebuild
		// its lines.
		text.OnPropertyChanged(string.Empty);
	}

	//-----------------------------------------------------------------------------
	public void SetParameters(TextParameters parameters)
	{
		if (parameters == null) throw new ArgumentNullException(nameof(parameters));

		// Values are copied into the existing parameters object, so the caller's instance is not
		// kept.
		parameters.CopyTo( _Parameters );
		OnPropertyChanged(string.Empty);
	}

	//-----------------------------------------------------------------------------
	public TextParameters GetParameters()
	{
		// Returns a copy; edits to it take effect only when passed back through SetParameters.
		TextParameters parameters = new TextParameters();
		_Parameters.CopyTo(parameters);

		return parameters;
	}

	//-----------------------------------------------------------------------------
	public Size GetSize()
	{
		double maxWidth = Lines.Count != 0 ? _Lines.Max(l => l.Size.Width) : 0;
		double fullHeight = Lines.Count != 0 ? _Lines.Sum(l => Math.Max(l.Size.Height, LineHeight)) : 0;

		return new Size(maxWidth, fullHeight);
	}

	//-----------------------------------------------------------------------------
	public string[] CutLinesBySize(double width, double height)
	{
		if (width <= 0) throw new ArgumentException(Resources.PositiveValueRequied, nameof(width));
		if (height <= 0) throw new ArgumentException(Resources.PositiveValueRequied, nameof(height));

		if (IsEmpty || Lines.Count == 0) return Array.Empty<string>();

		List<string> result = new List<string>();

		double actualHeight = 0;
		// Every consumed line advances the running height by at least this floor: the measured
		// basic height in millimetres or LineHeight, whichever is larger.
		double basicItemHeight = Math.Max(GetBasicHeight().PixelsToMillimeters(), LineHeight);

		while (_Lines.Count != 0)
		{
			TextLine textLine = _Lines[0];

			// A whole line that fits both the width and the remaining height is taken as is.
			if (textLine.Size.Width <= width
				&& actualHeight + textLine.Size.Height <= height)
			{
				result.Add(textLine.ToTaggedText().ToString());

				actualHeight += Math.Max(textLine.Size.Height, basicItemHeight);
				_Lines.RemoveAt(0);
				continue;
			}

			// Otherwise the elements that fit the width are taken from the front, and what
			// Separate leaves in the element list is the rest of the line.
			TextLine tempTextLine = new TextLine(this, textLine.Elements);
			List<TextElement> separatedElements = TextSplitter.Separate( tempTextLine.Elements, width);
			// Nothing fits the width, so the cut stops here.
			if (separatedElements.Count == 0) break;

			actualHeight += Math.Max(separatedElements.Max(item => item.Size.Height), basicItemHeight);

			// Stops before removing the line, so an overflowing piece stays at the front.
			if (actualHeight > height)
				break;

			_Lines.RemoveAt(0);
			// The remainder goes back as the new first line, so the next pass or a later call
			// continues from it.
			if (tempTextLine.Elements.Count != 0)
				_Lines.Insert(0, new TextLine(this, tempTextLine.Elements));

			result.Add(separatedElements.ToTaggedText().ToString());
		}

		// Nothing was taken, so Value is left unchanged.
		if (result.Count == 0) return Array.Empty<string>();

		// The base notifier is called so the trimmed _Lines stays current; the override would drop
		// it and force a re-split of the new Value.
		_Value = _Lines.Count != 0
			? string.Join(NewLine, _Lines.Select(item => item.ToTaggedText().ToString()))
			: string.Empty;
		base.OnPropertyChanged(nameof(Value));

		return result.ToArray();
	}

	//-----------------------------------------------------------------------------
	public string CutLineByWidth(double width)
	{
		if (width <= 0) throw new ArgumentException(Resources.PositiveValueRequied, nameof(width));

		if (Lines.Count == 0) return string.Empty;

		// The first line is always consumed, with no height check; if it is wider than width, only
		// its fitting front part is returned and the rest is reinserted as the first line.
		TextLine textLine = _Lines[0];
		_Lines.RemoveAt(0);

		string result;

		if (textLine.Size.Width <= width)
		{
			result = textLine.ToTaggedText().ToString();
		}
		else
		{
			List<TextElement> separatedElements = TextSplitter.Separate( textLine.Elements, width );
			if (textLine.Elements.Count != 0)
				_Lines.Insert(0, new TextLine(this, textLine.Elements));

			result = separatedElements.ToTaggedText().ToString();
		}

		// Same rewrite of Value from the remaining lines as in CutLinesBySize.
		_Value = _Lines.Count != 0
			? string.Join(NewLine, _Lines.Select(item => item.ToTaggedText().ToString()))
			: string.Empty;
		base.OnPropertyChanged(nameof(Value));

		return result;
	}

	//-----------------------------------------------------------------------------
	public string CutMinimumPossibleUnbreakablePart()
	{
		if (Lines.Count == 0) return string.Empty;

		TextLine textLine = _Lines[0];
		_Lines.RemoveAt(0);

		// Takes the smallest piece TextSplitter can cut from the first line, whatever its width,
		// and keeps the rest as the first line.
		IReadOnlyList<TextElement> parts = TextSplitter.CutMinimumPossiblePart( textLine.Elements );
		if (textLine.Elements.Count != 0)
			_Lines.Insert(0, new TextLine(this, textLine.Elements));

		string result = parts.ToTaggedText().ToString();

		_Value = _Lines.Count != 0
			? string.Join(NewLine, _Lines.Select(item => item.ToTaggedText().ToString()))
			: string.Empty;
		base.OnPropertyChanged(nameof(Value));

		return result;
	}

	//-----------------------------------------------------------------------------
	public IReadOnlyList<string> GetLinesBySize(double width, double height)
	{
		if (width <= 0) throw new ArgumentException(Resources.PositiveValueRequied, nameof(width));
		if (height <= 0) throw new ArgumentException(Resources.PositiveValueRequied, nameof(height));

		// Same fitting rules as CutLinesBySize, except that _Lines and Value are left as they are.
		if (IsEmpty || Lines.Count == 0) return Array.Empty<string>();

		List<string> result = new List<string>();

		double actualHeight = 0;
		double basicItemHeight = Math.Max(GetBasicHeight().PixelsToMillimeters(), LineHeight);

		foreach (TextLine textLine in _Lines)
		{
			if (textLine.Size.Width <= width && actualHeight + textLine.Size.Height <= height)
			{
				result.Add(textLine.ToTaggedText().ToString());
				actualHeight += Math.Max(textLine.Size.Height, basicItemHeight);
				continue;
			}

			TextLine tempTextLine = new TextLine(this, textLine.Elements);
			// An over-wide line is split into width-sized pieces until its elements run out or the
			// height is exceeded; each piece adds at least basicItemHeight.
			while (tempTextLine.Elements.Count != 0)
			{
				List<TextElement> separatedElements = TextSplitter.Separate( tempTextLine.Elements, width );
				actualHeight += separatedElements.Count != 0 ? Math.Max(separatedElements.Max(item => item.Size.Height), basicItemHeight) : basicItemHeight;

				if (actualHeight > height)
					break;

				result.Add(separatedElements.ToTaggedText().ToString());
			}

			// Carries the inner break out so that no later line is examined.
			if (actualHeight > height)
				break;
		}

		if (result.Count == 0) return Array.Empty<string>();

		return result;
	}

	//-----------------------------------------------------------------------------
	internal DataModels.Text ToDataModel()
	{
		return new DataModels.Text
		{
			Value = _Value,
			Parameters = _Parameters.ToDataModel()
		};
	}

	//-----------------------------------------------------------------------------
	internal double GetBasicHeight()
	{
		// Zero marks an unset value, so a basic height measured as zero is measured again on each
		// call; the value is in pixels and callers convert it to millimetres.
		if (_BasicHeight.AlmostEquals(0)) RecalculateBasicHeight();
		return _BasicHeight;
	}

	//-----------------------------------------------------------------------------
	protected override void OnPropertyChanged(string propertyName = "")
	{
		base.OnPropertyChanged(propertyName);

		// These are the properties that feed the basic height key; the empty name covers them all.
		if (propertyName is "" or nameof(IsItalic) or nameof(IsBold) or nameof(FontName) or nameof(FontSize) )
			RecalculateBasicHeight();

		if (propertyName == nameof(Value))
			base.OnPropertyChanged(nameof(IsEmpty));

		// Every property change drops the cached lines, so they are re-split on next read.
		RebuildLines();
	}

	//-----------------------------------------------------------------------------
	private List<TextLine> SplitByLines()
	{
		if (string.IsNullOrEmpty(_Value)) return new List<TextLine>();

		IEnumerable<List<TaggedTextElement>> splitedNotWrappedLines = TextSplitter.SplitByTaggedLines(_Value);
		double maxAllowableWidth = GetAllowableWidth();
		List<TextLine> result = new List<TextLine>();

		IEnumerable<TextLine> babies = splitedNotWrappedLines.Select( rawLine => new TextLine( this, rawLine ) );
		foreach (TextLine textLine in babies)
		{
			// Lines are wrapped only when WrapText is on and the line exceeds the allowable width;
			// otherwise an over-wide line is kept whole.
			if (WrapText && textLine.Size.Width > maxAllowableWidth)
			{
				result.AddRange(TextSplitter.SplitByLines( textLine, maxAllowableWidth));
			}
			else
			{
				result.Add(textLine);
			}
		}

		return result;
	}

	//-----------------------------------------------------------------------------
	private double GetAllowableWidth()
	{
		if (Container != null)
		{
			// At 90 or 270 degrees the text runs along the container's height. Example: a
			// container 100 x 40 with top and bottom margins of 5 gives 40 - 5 - 5 = 30 at 90
			// degrees, and 100 minus the left and right margins otherwise.
			return Angle.AlmostEquals(90) || Angle.AlmostEquals(270)
					? Container.Size.Height - Margin.Top - Margin.Bottom
					: Container.Size.Width - Margin.Left - Margin.Right;
		}

		return double.PositiveInfinity;
	}

	//-----------------------------------------------------------------------------
	private void RebuildLines()
	{
		_Lines = null;
		// Listeners on Lines are told the list changed; it is rebuilt only when next read.
		base.OnPropertyChanged(nameof(Lines));
	}

	//-----------------------------------------------------------------------------
	private void RecalculateBasicHeight()
	{
		string fontName = !string.IsNullOrEmpty(FontName) ? FontName : Globals.DEFAULT_FONT_NAME;
		double fontSize = FontSize > 0 ? FontSize : Globals.DEFAULT_FONT_SIZE;

		// Uses the same 1.3 scaling as RunTextElement.GetDisplayFontSize.
		fontSize *= 1.3f;
		// A font name not known to FontFamilies is replaced by the default before measuring and
		// before it becomes part of the key.
		if (!FontFamilies.Exists(fontName))
			fontName = Globals.DEFAULT_FONT_NAME;

		// Example: size 10 gives about 13 after scaling and a key of 130, so sizes that round to
		// the same tenth share one cache entry.
		int heightKey = (int)(fontSize * 10 + 0.5);
		(int heightKey, string fontName, bool isBold, bool isItalic) key = (heightKey, fontName, IsBold, IsItalic);

		if (!_BasicHeightCache.TryGetValue(key, out double height))
		{
			// Measures a short sample string once per key and stores its height in pixels for that
			// font.
			height = TextUtils.MeasureText("Try", fontName, fontSize, IsBold, IsItalic).Height;
			_BasicHeightCache[key] = height;
		}

		_BasicHeight = height;
	}
}
