/*
 * Measures how wide and tall a string will be when drawn in a given font family and style. The
 * text is split into runs, each drawn with one typeface that has glyphs for every character in it.
 * A run's width comes from HarfBuzz shaping unless its family is in a fixed list measured with
 * SkiaSharp. HarfBuzz fonts are cached per typeface object in a shared concurrent dictionary,
 * which MeasureText clears for the typefaces it used.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;

using SkiaSharp;
using Welletec.Pdf;
using SkiaSharp.HarfBuzz;
using HarfBuzzSharp;

namespace Welletec.Reports
{
    internal static class TextUtils
    {
        public static Size MeasureText(string text, string fontName, double fontSize, bool isBold, bool isItalic)
        {
            // Null or empty text gives Size.Empty without creating any typeface.
            if (string.IsNullOrEmpty(text))
                return Size.Empty;

            // Заменяем неразрывные пробелы на обычные
            text = text.Replace('\u00A0', ' ');

            float totalWidth = 0;
            float maxHeight = 0;

            // The caller owns the returned typefaces and disposes them in the loop below.
            var typefacesForText = SplitByTypefaces(text, fontName, isBold, isItalic);

            // Widths add up along the line while height keeps the largest line spacing of any run:
            // runs of width 10 and 5 with spacings 14 and 16 give a size of 15 by 16.
            foreach (var (run, typeface) in typefacesForText)
            {
                using (var font = typeface.ToFont((float)fontSize))
                {
                    totalWidth += MeasureWidth(run, font);
                    maxHeight = Math.Max(maxHeight, font.Spacing);
                }
            }

            foreach (var (_, typeface) in typefacesForText)
            {
                // The HarfBuzz item leaves the cache; a measurement on another thread may still shape
                // with it, so it is left to its finalizers instead of being disposed here.
                _FontCache.TryRemove(typeface, out _);
                typeface.Dispose();
            }

            return new Size(totalWidth, maxHeight);
        }

        internal static IReadOnlyCollection<(string text, SKTypeface typeface)> SplitByTypefaces(this string text, string fontName, bool isBold, bool isItalic)
        {
            var weight = isBold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal;
            var slant = isItalic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;
            using var fontStyle = new SKFontStyle(weight, width: SKFontStyleWidth.Normal, slant);

            // A family that FontFamilies does not know falls back to the default report font, in
            // the same weight and slant.
            var defaultTypeface = FontFamilies.Exists(fontName)
                ? SKTypeface.FromFamilyName(fontName, fontStyle)
                : SKTypeface.FromFamilyName(Globals.WELLETEC_DEFAULT_FONT_NAME, fontStyle);

            // The default typeface is handed to the caller with the runs, which disposes it after
            // measuring.
            var defaultTypefaceDisposable = defaultTypeface;

            // If the chosen typeface covers every character, the whole text is one run and no
            // per-character lookup happens.
            if (defaultTypeface.ContainsGlyphs(text))
                return new[] { (text, defaultTypeface) };

            var bcp47 = new string[] { "ru", "en", string.Empty };

            // Tries, in order: the chosen typeface, the default report font, the symbols font,
            // then the system font manager; each candidate that lacks the glyph is disposed before
            // the next is tried.
            SKTypeface GetTypeface(char ch)
            {
                if (defaultTypeface.ContainsGlyph(ch))
                    return defaultTypeface;

                var welletecStandardTypeface = SKTypeface.FromFamilyName(Globals.WELLETEC_DEFAULT_FONT_NAME, fontStyle);
                if (welletecStandardTypeface.ContainsGlyph(ch))
                    return welletecStandardTypeface;
                welletecStandardTypeface.Dispose();

                var welletecSymbolTypeface = SKTypeface.FromFamilyName(Globals.WELLETEC_SYMBOLS_FONT_NAME, fontStyle);
                if (welletecSymbolTypeface.ContainsGlyph(ch))
                    return welletecSymbolTypeface;
                welletecSymbolTypeface.Dispose();

                // The fallback search is given the languages in bcp47; when it finds nothing, the
                // chosen typeface is used even though it has no glyph for the character.
                var fallback = SKFontManager.Default.MatchCharacter(defaultTypeface.FamilyName, fontStyle, bcp47, ch);
                return fallback ?? defaultTypeface;
            }

            var result = new List<(string, SKTypeface)>();
            var builder = new StringBuilder();
            SKTypeface? previous = null;

            foreach (char ch in text)
            {
                var tf = GetTypeface(ch);

                // A new run starts only when the typeface changes, so a string such as "ab→c",
                // where only the arrow comes from another font, gives three runs.
                if (builder.Length > 0 && tf != previous)
                {
                    result.Add((builder.ToString(), previous!));
                    builder.Clear();
                }

                previous = tf;
                builder.Append(ch);
            }

            // Adds the last run still in the builder.
            result.Add((builder.ToString(), previous!));
            // The chosen typeface is disposed here only when no run uses it, since otherwise the
            // caller disposes it.
            if (!result.Any(r => r.Item2 == defaultTypefaceDisposable))
                defaultTypefaceDisposable.Dispose();
            return result;
        }

        private static float MeasureWidth(string text, SKFont font)
        {
            // Family names are matched ignoring case.
            return !_FontsForSkiaSharpMeasuring.Contains(font.Typeface.FamilyName)
                ? HarfBuzzMeasuring(text, font)
                : SkiaMeasuring(text, font);
        }

        /// <summary>
        /// Кэш HarfBuzz-фонтов по SKTypeface.
        /// Ключ — ссылка на SKTypeface (ReferenceEquality).
        /// </summary>
        private static readonly ConcurrentDictionary<SKTypeface, FontCacheItem> _FontCache = new ConcurrentDictionary<SKTypeface, FontCacheItem>();

        private static FontCacheItem GetOrCreateHbFont(SKTypeface typeface)
        {
            // Items are keyed by the typeface object, so each SKTypeface instance gets its own
            // HarfBuzz font.
            if (_FontCache.TryGetValue(typeface, out var item))
                return item;

            item = new FontCacheItem(typeface);
            _FontCache[typeface] = item;
            return item;
        }

        /// <summary>Фонты, которые нужно измерять через SkiaSharp</summary>
        private static readonly HashSet<string> _FontsForSkiaSharpMeasuring = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "GOST type A",
            "GOST type B",
            "GOST type AU",
            "GOST type BU",
            "Autoproject",
            "Autoproject  GOST Type A"
        };

        /// <summary>
        /// Holds the HarfBuzz blob, face and font made from one typeface's font data, plus the
        /// horizontal scale that glyph advances are expressed in.
        /// </summary>
        private sealed class FontCacheItem
        {
            public FontCacheItem(SKTypeface typeface)
            {
                var stream = typeface.OpenStream();
                Blob = stream.ToHarfBuzzBlob();
                // Face index 0 picks the first face in the font data.
                Face = new HarfBuzzSharp.Face(Blob, 0);
                Font = new HarfBuzzSharp.Font(Face);

                Font.GetScale(out int scaleX, out _);
                Scale = scaleX;
            }

            public HarfBuzzSharp.Blob Blob { get; }
            public HarfBuzzSharp.Face Face { get; }
            public HarfBuzzSharp.Font Font { get; }
            public float Scale { get; }
        }

        private static float HarfBuzzMeasuring(string text, SKFont font)
        {
            var cacheItem = GetOrCreateHbFont(font.Typeface);

            using(var buffer = new HarfBuzzSharp.Buffer())
            {
                // GuessSegmentProperties sets direction, script and language from the text, which
                // Shape needs before it runs.
                buffer.AddUtf32(text);
                buffer.GuessSegmentProperties();

                cacheItem.Font.Shape(buffer);

                // Turns advances from font scale units into points: with a scale of 2048 and a
                // size of 12, advances summing to 4096 give a width of 24.
                float scaleFactor = font.Size / cacheItem.Scale;
              
                return buffer.GlyphPositions.Sum(x => x.XAdvance) * scaleFactor;
            }
        }

        private static float SkiaMeasuring(string text, SKFont font)
        {
            // SkiaSharp measures the advance width of the text without any shaping.
            return font.MeasureText(text);
        }
    }
}
