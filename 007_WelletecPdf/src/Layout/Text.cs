using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Welletec.Pdf;

public enum FontWeight
{
    Normal = 400,
    Bold = 700,
}

public enum FontSlant
{
    Normal = 0,
    Italic = 1,
    Oblique = 2,
}

/// <summary>
/// Font families installed on this machine.
/// </summary>
public static class FontFamilies
{
    private static readonly Lazy<HashSet<string>> _Families = new(() => new HashSet<string>(SKFontManager.Default.GetFontFamilies(), StringComparer.OrdinalIgnoreCase));

    public static bool Exists(string familyName) => !string.IsNullOrEmpty(familyName) && _Families.Value.Contains(familyName);
}

/// <summary>
/// Look of a text: each method returns a changed copy. Font size is in points.
/// </summary>
public record TextStyle
{
    public static TextStyle Default { get; } = new();

    internal string Family { get; init; }
    internal float Size { get; init; } = 12;
    internal float LineHeightFactor { get; init; } = 1;
    internal SKColor Color { get; init; } = SKColors.Black;
    internal FontWeight FontWeightValue { get; init; } = FontWeight.Normal;
    internal SKFontStyleSlant SlantValue { get; init; } = SKFontStyleSlant.Upright;
    internal bool HasStrikethrough { get; init; }

    public TextStyle FontFamily(string family) => this with { Family = family };

    public TextStyle FontSize(float size) => this with { Size = size };

    /// <summary>
    /// Line height as a multiple of the font's height (ascent plus descent).
    /// </summary>
    public TextStyle LineHeight(float factor) => this with { LineHeightFactor = factor };

    /// <summary>
    /// Colour as "#RRGGBB" or "#AARRGGBB".
    /// </summary>
    public TextStyle FontColor(string color) => this with { Color = SKColor.Parse(color) };

    public TextStyle Weight(FontWeight weight) => this with { FontWeightValue = weight };

    public TextStyle Slant(FontSlant slant) => this with { SlantValue = (SKFontStyleSlant)(int)slant };

    public TextStyle Slant(SKFontStyleSlant slant) => this with { SlantValue = slant };

    public TextStyle Strikethrough(bool value = true) => this with { HasStrikethrough = value };

    private static readonly ConcurrentDictionary<(string, FontWeight, SKFontStyleSlant), SKTypeface> _Typefaces = new();

    internal SKTypeface Typeface => _Typefaces.GetOrAdd((Family ?? string.Empty, FontWeightValue, SlantValue), static key =>
        SKTypeface.FromFamilyName(key.Item1, (SKFontStyleWeight)(int)key.Item2, SKFontStyleWidth.Normal, key.Item3) ?? SKTypeface.Default);

    internal SKFont CreateFont() => new(Typeface, Units.PointsToPage(Size)) { Subpixel = true, LinearMetrics = true, Hinting = SKFontHinting.None, Edging = SKFontEdging.Antialias };
}

/// <summary>
/// A text added to a container; its style can be set.
/// </summary>
public class TextSpanDescriptor
{
    internal TextSpanDescriptor(TextLineElement element) => Element = element;

    internal TextLineElement Element { get; }

    public TextSpanDescriptor Style(TextStyle style)
    {
        Element.Style = style ?? TextStyle.Default;
        return this;
    }
}

/// <summary>
/// One line of text, not wrapped: it needs its full width and the line height.
/// </summary>
internal sealed class TextLineElement(string text) : Element
{
    internal TextStyle Style { get; set; } = TextStyle.Default;

    private (float Width, float Height, float Ascent) Metrics()
    {
        using var font = Style.CreateFont();
        var metrics = font.Metrics;
        var height = (metrics.Descent - metrics.Ascent) * Style.LineHeightFactor;
        return (font.MeasureText(text ?? string.Empty), height, -metrics.Ascent);
    }

    internal override SpacePlan Measure(Size available)
    {
        var (width, height, _) = Metrics();
        return Fits(width, available.Width) && Fits(height, available.Height) ? SpacePlan.Full(width, height) : SpacePlan.Wrap();
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        using var font = Style.CreateFont();
        var (width, height, ascent) = Metrics();
        var baseline = ascent + (height - (font.Metrics.Descent + ascent)) / 2;
        using var paint = new SKPaint { Color = Style.Color, IsAntialias = true };
        canvas.DrawText(text, 0, baseline, SKTextAlign.Left, font, paint);
        if (Style.HasStrikethrough)
        {
            var position = baseline + (font.Metrics.StrikeoutPosition ?? -ascent / 3);
            var thickness = font.Metrics.StrikeoutThickness ?? font.Size / 15;
            canvas.DrawRect(SKRect.Create(0, position - thickness / 2, width, thickness), paint);
        }
    }
}
