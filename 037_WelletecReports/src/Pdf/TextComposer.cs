/*
 * Lays out a formatted text block in a page container. Margins become padding, the block is
 * aligned vertically, and each text line becomes one column item, turned in quarter steps when the
 * text's angle is 90, 180 or 270. The outer composer splits the usable height equally between
 * lines. It hands each line, with a size-scaled underline offset, to a nested line composer. That
 * composer places the line's elements side by side in a row and shrinks them when the measured
 * line exceeds its share. It then draws each element by kind: runs, stacked indexes, decorated
 * unbreakable groups drawn as vector paths, and tabs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Welletec.Pdf;
using SkiaSharp;

namespace Welletec.Reports.Pdf
{
  /// <summary>
  /// Everything the composer needs is worked out in the constructor, so ComposeTo only reads stored
  /// values.
  /// </summary>
  internal class TextComposer : IComposer
  {
    /// <summary>
    /// The offset grows with font size relative to the default size: at twice the default size the
    /// constructor uses 4 pixels before converting to millimeters.
    /// </summary>
    private const double UNDERLINE_OFFSET_IN_PIXELS = 2.0;

    private readonly Text _Text;
    /// <summary>
    /// Space left after margins, with width and height swapped for 90 and 270 degree text, so it is
    /// measured in the text's own unrotated direction.
    /// </summary>
    private readonly Size _AvailableSpace;

    private readonly float _UnderlineOffset;

    public TextComposer(Text text, Size availableSpace)
    {
      _Text = text ?? throw new ArgumentNullException(nameof(text));
      // Margins are taken off here because ComposeTo adds them back as padding; only the remainder
      // is shared among lines.
      availableSpace = new Size(availableSpace.Width - (text.Margin.Left + text.Margin.Right),
                                availableSpace.Height - (text.Margin.Top + text.Margin.Bottom));
      // The int cast truncates, so only angles whose whole part is 90 or 270 swap the space; for
      // example 100 wide by 20 high at 90 degrees becomes 20 wide by 100 high.
      if (((int)_Text.Angle) == 90 || ((int)_Text.Angle) == 270)
        availableSpace = new Size(availableSpace.Height, availableSpace.Width);
      // A zero or negative font size falls back to the default, giving 2 pixels at default size;
      // at 1.5 times the default size the offset is 3 pixels, then converted to millimeters.
      _UnderlineOffset = (float)Convert.PixelsToMillimeters(UNDERLINE_OFFSET_IN_PIXELS * (_Text.FontSize > 0 ? _Text.FontSize : Globals.DEFAULT_FONT_SIZE) /
                                                                                        Globals.DEFAULT_FONT_SIZE);
      _AvailableSpace = availableSpace;
    }
    public void ComposeTo(IContainer container)
    {
      // Empty text adds nothing to the container, not even its margin padding.
      if (_Text.IsEmpty)
        return;

      // The margins go on as padding before vertical alignment, so the whole column of lines is
      // aligned inside the reduced box.
      container.PaddingLeft((float)_Text.Margin.Left)
               .PaddingTop((float)_Text.Margin.Top)
               .PaddingRight((float)_Text.Margin.Right)
               .PaddingBottom((float)_Text.Margin.Bottom)
               .VerticalAlignment(_Text.VerticalAlignment)
               .Column(AddLine);
    }

    /// <summary>
    /// Every line gets the same height share; for example a usable height of 30 with 3 lines gives
    /// 10 per line. The no-lines branch only avoids dividing by zero, as the loop then adds
    /// nothing.
    /// </summary>
    private void AddLine(ColumnDescriptor column)
    {
      double lineHeight = _Text.Lines.Any()
                           ? _AvailableSpace.Height / _Text.Lines.Count
                           : _AvailableSpace.Height;

      foreach (var line in _Text.Lines)
      {
        // Rotation is applied inside each line's own column item after horizontal alignment, so
        // each line turns on its own rather than the block as a whole.
        var element = column.Item()
                            .HorizontalAlignment(_Text.HorizontalAlignment)
                            .Element(Rotate);
        // The line composer uses this width and height share only to decide how far to shrink the
        // line.
        TextLineComposer lineComposer = new TextLineComposer(line, new(_AvailableSpace.Width, lineHeight), _UnderlineOffset);
        lineComposer.ComposeTo(element);
      }
    }
    private IContainer Rotate(IContainer container)
    {
      // Only whole-number quarter angles turn the content: 180 is two left turns, and any other
      // angle is drawn unrotated.
      switch (((int)_Text.Angle))
      {
        case 180:
          return container.RotateLeft()
                          .RotateLeft();
        case 90:
          return container.RotateLeft();
        case 270:
          return container.RotateRight();
        default:
          return container;
      }
    }

    /// <summary>
    /// A null run gets the default style. Line height is fixed at 1.0 because each row item in
    /// TextLineComposer is given an explicit height.
    /// </summary>
    private static TextStyle CreateStyle(RunTextElement run)
    {
      if (run == null)
        return TextStyle.Default;

      return TextStyle.Default.Strikethrough(IsStrikethrough(run))
                      .Slant(IsItalic(run) ? FontSlant.Italic : FontSlant.Normal)
                      .FontSize(GetFontSize(run))
                      .LineHeight(1.0f)
                      .FontColor(GetColor(run))
                      .FontFamily(GetFontName(run))
                      .Weight(IsBold(run) ? FontWeight.Bold : FontWeight.Normal);
    }
    /// <summary>
    /// Fallback order: the run's font, then the owning text's font, then the global default. If
    /// FontFamilies does not report that family, the Welletec default is tried, then the system
    /// font.
    /// </summary>
    private static string GetFontName(RunTextElement run)
    {
      if (run == null)
        return Globals.DEFAULT_FONT_NAME;

      string fontName = run.FontName;
      if (String.IsNullOrEmpty(fontName))
        fontName = run.Text.FontName;
      if (String.IsNullOrEmpty(fontName))
        fontName = Globals.DEFAULT_FONT_NAME;

      if (!FontFamilies.Exists(fontName))
        fontName = Globals.WELLETEC_DEFAULT_FONT_NAME;

      if (!FontFamilies.Exists(fontName))
        fontName = Globals.SYSTEM_FONT_NAME;

      return fontName;
    }
    /// <summary>
    /// Size falls back from run to text to the default. Indexes are scaled by their factor or 0.7
    /// and rounded up: size 10 gives 7, size 11 gives ceil(7.7) = 8.
    /// </summary>
    private static float GetFontSize(RunTextElement run)
    {
      double size = Globals.DEFAULT_FONT_SIZE;
      if (run == null)
        return (float)size;

      size = run.FontSize > 0 ? run.FontSize :
                                run.Text.FontSize > 0 ? run.Text.FontSize : Globals.DEFAULT_FONT_SIZE;
      if (run.IsSuperscript || run.IsSubscript)
        size = Math.Ceiling(size * (run.IndexSizeFactor > 0 ? run.IndexSizeFactor : 0.7));

      return (float)size;
    }
    /// <summary>
    /// A non-zero run colour wins; zero falls back to the text colour, and a null element stays 0,
    /// which gives "#000000". Only red, green and blue go into the hex string; for example
    /// 0x00FF8000 gives "#FF8000".
    /// </summary>
    private static string GetColor(TextElement textElement)
    {
      int color = 0;
      if (textElement != null)
      {
        if (textElement is RunTextElement run)
          color = run.ForegroundColor;
        if (color == 0)
          color = (int)textElement.Text.Color;
      }

      var c = Color.FromArgb(color);
      return $"#{c.R:X2}{c.G:X2}{c.B:X2}";
    }
    /// <summary>
    /// Each of these flags is the OR of the run and its text, so a run can add bold, italic or
    /// strikethrough but cannot turn off one set on the whole text.
    /// </summary>
    private static bool IsBold(RunTextElement run)
    {
      if (run == null)
        return false;

      return run.IsBold || run.Text.IsBold;
    }
    private static bool IsItalic(RunTextElement run)
    {
      if (run == null)
        return false;

      return run.IsItalic || run.Text.IsItalic;
    }
    private static bool IsStrikethrough(RunTextElement run)
    {
      if (run == null)
        return false;

      return run.IsStrikethrough || run.Text.IsStrikethrough;
    }

    /// <summary>
    /// Lays out a single TextLine as a row of elements at a fixed height, shrinking it to the space
    /// it was given.
    /// </summary>
    private sealed class TextLineComposer : IComposer
    {
      /// <summary>
      /// One pixel expressed in millimeters, shared by all instances as the underline stroke width.
      /// </summary>
      private static readonly float _UnderlineThickness = Helpers.OnePixelInMillimeters;

      private readonly TextLine _Line;
      private readonly Size _AvailableSpace;
      private readonly float _UnderlinePosition;
      private readonly float _LineHeight;

      public TextLineComposer(TextLine line, Size availableSpace, float underlineOffset)
      {
        _Line = line;
        _AvailableSpace = availableSpace;

        // An explicit text line height can only enlarge the row, never shrink it below the
        // measured line height.
        _LineHeight = (float)Math.Max(line.Size.Height, line.Text.LineHeight);
        // The underline position is measured from the row top: for a 5 mm row and a 0.5 mm offset
        // it sits at 4.5 mm.
        _UnderlinePosition = _LineHeight - underlineOffset;
      }
      public void ComposeTo(IContainer container)
      {
        container.Element(e =>
                         {
                           // Only shrinks: 40 available over a 50 wide line gives 0.8, while a
                           // line narrower than the space is left at its own width.
                           var scaleX = _AvailableSpace.Width / _Line.Size.Width;
                           if (scaleX < 1)
                             return e.ScaleHorizontal((float)scaleX);

                           return e;
                         })
                 .ScaleToFit()
                 .Row(row =>
                {
                  TextElement prevElement = null;
                  foreach (var item in _Line.Elements)
                  {
                    IContainer itemContainer =
                      row.AutoItem()
                         .Element(e =>
                                 {
                                   // Same rule vertically against the row height: a share of 4 for
                                   // a 5 high row scales to 0.8.
                                   var scaleY = _AvailableSpace.Height / _LineHeight;
                                   if (scaleY < 1)
                                     return e.ScaleVertical((float)scaleY);

                                   return e;
                                 })
                         .Height(_LineHeight);
                    AddTextElement(itemContainer, item, prevElement);
                    // Empty runs are still passed to AddTextElement but are not kept as the
                    // previous element. The border-sharing checks in AddUnbreakable therefore see
                    // the element before them.
                    if (item is RunTextElement runItem && runItem.Value == "")
                      continue;

                    prevElement = item;
                  }
                });
      }

      /// <summary>
      /// Underlined runs and index stacks are first wrapped by AddUnderline, and their content goes
      /// into the returned layer. Unbreakable groups and tabs get no underline here, and any other
      /// element kind adds nothing.
      /// </summary>
      private void AddTextElement(IContainer container, TextElement textElement, TextElement previousElement)
      {
        switch (textElement)
        {
          case RunTextElement run:
            if (run.IsUnderline || run.Text.IsUnderline)
              container = AddUnderline(container, textElement);

            AddRun(container, run);
            break;
          case IndexesTextElement indexes:
            if (indexes.IsUnderline || indexes.Text.IsUnderline)
              container = AddUnderline(container, textElement);

            AddIndexes(container, indexes);
            break;
          case UnbreakableTextElement unbreakable:
            AddUnbreakable(container, unbreakable, previousElement);
            break;
          case TabTextElement tab:
            // A tab only takes up its measured width as left padding.
            container.PaddingLeft((float)tab.Size.Width);
            break;
        }
      }
      /// <summary>
      /// Runs that are null or have empty text add nothing.
      /// </summary>
      private void AddRun(IContainer container, RunTextElement run)
      {
        if (run == null || String.IsNullOrEmpty(run.Value))
          return;

        // Non-breaking spaces become plain spaces before the text is split into typeface blocks.
        string text = run.Value.Replace('\u00A0', ' ');

        // Converts the run's resolved bold and italic flags into a SkiaSharp font style for
        // looking up the typeface.
        SKFontStyle GetStyle(RunTextElement t)
        {
          var weight = IsBold(t) ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal;
          var slant = IsItalic(t) ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;
          return new SKFontStyle(weight, SKFontStyleWidth.Normal, slant);
        }
        using (var skTypeface = GetStyle(run))
        {
          var fontName = GetFontName(run);
          var fontSize = GetFontSize(run);

          // The style is then given the family name SkiaSharp actually matched, so layout uses the
          // same family that was measured.
          using (var tmpTypeface = SKTypeface.FromFamilyName(fontName, skTypeface))
          using (var mainSKFont = tmpTypeface.ToFont(fontSize))
          {
            // Ascent is negative in SkiaSharp metrics, so this difference is the full glyph height
            // of the main font.
            float mainFontSpacing = mainSKFont.Metrics.Descent - mainSKFont.Metrics.Ascent;
            var style = CreateStyle(run).FontFamily(tmpTypeface.FamilyName);

            double underlineSpacing = 0;
            // Only italic runs with a positive measured width get right padding, equal to the
            // underline offset at this run's size: 2 pixels at default size.
            if (run.Size.Width > 0 && IsItalic(run))
              underlineSpacing = Convert.PixelsToMillimeters(UNDERLINE_OFFSET_IN_PIXELS * GetFontSize(run) /
                                                                                          Globals.DEFAULT_FONT_SIZE);

            container.AlignMiddle()
                      .PaddingRight((float)underlineSpacing)
                      .Row(row =>
                      {
                        // The text is broken into blocks, each paired with its own typeface, so
                        // characters missing from the main font can use another one.
                        var textBlocks = text.SplitByTypefaces(GetFontName(run), IsBold(run), IsItalic(run));
                        foreach (var block in textBlocks)
                        {
                          using var skFont = block.typeface.ToFont(fontSize);
                          {
                            float spacing = skFont.Metrics.Descent - skFont.Metrics.Ascent;
                            // Each block is scaled by the main font's glyph height over its own,
                            // so mixed fonts line up. For example, a main height of 12 and a block
                            // height of 15 gives 0.8, and every block is then shrunk by a further
                            // 0.975.
                            row.AutoItem().ScaleToFit().Scale(mainFontSpacing / spacing).Scale(0.975f).Text(block.text)
                               .Style(style.FontFamily(block.typeface.FamilyName).Slant(block.typeface.FontSlant));
                          }
                        }

                        // The block typefaces are released once all their text items have been
                        // added to the row.
                        foreach (var block in textBlocks)
                          block.typeface.Dispose();
                      });
          }
        }
      }
      /// <summary>
      /// Draws a superscript and/or subscript pair stacked in layers over a box of the element's
      /// width and the row height.
      /// </summary>
      private void AddIndexes(IContainer container, IndexesTextElement indexes)
      {
        float halfLineHeight = _LineHeight / 2;
        var indexesSize = indexes.Size;

        // The stack is at least the row height tall, or twice the taller index, and as wide as the
        // wider index.
        Size GetSize()
        {
          var size = new Size(0, 0);

          if (indexes.TopElement != null)
            size = new Size(indexes.TopElement.Size.Width, Math.Max(indexes.TopElement.Size.Height * 2, _LineHeight));
          if (indexes.BottomElement != null)
            size = new Size(Math.Max(size.Width, indexes.BottomElement.Size.Width),
                            Math.Max(size.Height, Math.Max(indexes.BottomElement.Size.Height * 2, _LineHeight)));
          return new Size(size.Width, size.Height);
        }

        var size = GetSize();
        // Centres the stack in the element: an element 10 wide with a 6 wide stack gives an offset
        // of 2.
        double drawPositionX = (indexesSize.Width - size.Width) / 2;

        double textFontSize = indexes.Text.FontSize > 0 ? indexes.Text.FontSize : Globals.DEFAULT_FONT_SIZE;
        double italicOffset = 0;
        // When both indexes or the whole text are italic, the top is moved right and the bottom
        // left by 1 pixel at default size, scaled by font size, to follow the slant.
        if ((indexes.TopElement?.IsItalic == true && indexes.BottomElement?.IsItalic == true) || indexes.Text.IsItalic)
          italicOffset = 1.0 * textFontSize / Globals.DEFAULT_FONT_SIZE;

        italicOffset = Convert.PixelsToMillimeters(italicOffset);

        container.Width((float)indexes.Size.Width)
                 .Height(_LineHeight)
                 .Layers(layers =>
                        {
                          var main = layers.PrimaryLayer();
                          if (indexes.TopElement != null)
                          {
                            double topHeight = indexes.TopElement.Size.Height;
                            // The top index ends at the row middle. When alone it drops by a
                            // quarter of its height: a 6 high row with a 2 high index gives 3 - 2
                            // + 0.5 = 1.5.
                            double topMargin = halfLineHeight - topHeight;
                            if (indexes.BottomElement == null) // Shift the superscript down.
                              topMargin += topHeight / 4.0;

                            var topLayer = layers.Layer()
                                                 .AlignTop()
                                                 .PaddingLeft((float)(drawPositionX + italicOffset))
                                                 .PaddingTop((float)topMargin)
                                                 .Unconstrained();
                            // Unconstrained lets the index run draw outside the fixed-size box
                            // instead of being clipped to it.
                            AddRun(topLayer, indexes.TopElement);
                          }
                          if (indexes.BottomElement != null)
                          {
                            // Shift the subscript up.
                            float bottomHeight = (float)indexes.BottomElement.Size.Height;
                            // The subscript starts at the row middle and, when alone, rises by a
                            // quarter of its height: a 6 high row and a 2 high index give 2.5.
                            float bottomMargin = halfLineHeight;
                            if (indexes.TopElement == null)
                              bottomMargin -= bottomHeight / 4;

                            var bottomLayer = layers.Layer()
                                                    .AlignTop()
                                                    .PaddingLeft((float)(drawPositionX - italicOffset))
                                                    .PaddingTop(bottomMargin)
                                                    .Unconstrained();
                            AddRun(bottomLayer, indexes.BottomElement);
                          }
                        });
      }
      /// <summary>
      /// Draws the group's decoration as path layers behind a primary layer that holds the group's
      /// elements in a padded row.
      /// </summary>
      private void AddUnbreakable(IContainer container, UnbreakableTextElement unbreakable, TextElement previousElement)
      {
        // Every decoration is stroked one pixel wide in the group's own colour.
        float onePixelInMm = (float)Convert.PixelsToMillimeters(1.0);
        string strokeColor = GetColor(unbreakable);
        container.Layers(layers =>
        {
          var elementSize = new SizeF((float)unbreakable.Size.Width, (float)unbreakable.Size.Height);
          var padding = new Thickness();
          switch (unbreakable.Decorator)
          {
            // The right and bottom edges are inset one pixel so the stroke stays inside the box.
            // After another rectangle, the shape moves one pixel left and skips its left-edge
            // point, so neighbours share one border.
            case TextElementDecorator.Rectangle:
              padding = Convert.PixelsToMillimeters(UnbreakableTextElement.RectanglePaddingInPixels);
              float right = elementSize.Width - onePixelInMm;
              float bottom = _LineHeight - onePixelInMm;
              float horzOffset = 0;
              if (previousElement is UnbreakableTextElement prevRect && prevRect.Decorator == TextElementDecorator.Rectangle)
              {
                horzOffset = -onePixelInMm;
                right += onePixelInMm;
              }
              var points = new List<PointF>()
              {
                new(right, 0),
                new(right, bottom),
                new(0, bottom),
              };
              if (previousElement is not UnbreakableTextElement prev2Rect || prev2Rect.Decorator != TextElementDecorator.Rectangle)
                points.Add(new(0, 0));

              layers.Layer()
                    .PaddingLeft(horzOffset)
                    .Path()
                    .DrawLines(points)
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              break;
            case TextElementDecorator.Circle:
              // sum(item.Size.Width), instead of max(item.Size.Width) in order to specify the correct padding if the circle is not static but is composed of different symbols (for example ᴾᵁ)
              var circleSize = new Size(unbreakable.Elements.Sum(item => item.Size.Width), unbreakable.Elements.Max(item => item.Size.Height));
              // Splits the spare width evenly: a 20 wide element holding 12 wide content gets 4 on
              // each side.
              double circlePadding = (elementSize.Width - circleSize.Width) / 2.0;
              padding = new Thickness(circlePadding, 0, circlePadding, 0);
              // The outline is a stadium centred in the row: straight edges joined by arcs of half
              // the element's height. With height 6 and width 20 the radius is 3 and the straight
              // part runs 14, starting 3 in.
              float cTop = (_LineHeight - elementSize.Height) / 2;
              float cRight = elementSize.Width - elementSize.Height;
              float cBottom = elementSize.Height - onePixelInMm;
              float cRR = elementSize.Height / 2;
              layers.Layer()
                    .PaddingLeft(cRR)
                    .PaddingTop(cTop)
                    .Path()
                    .LineTo(cRight, 0)
                    .ArcTo(cRight, cBottom, cRR, cRR)
                    .LineTo(0, cBottom)
                    .ArcTo(0, 0, cRR, cRR)
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              break;
            case TextElementDecorator.SquareRoot:
              // A tick in pixel steps: from mid-left, 3 across, down to the bottom at 5, up to the
              // top at 9. A bar then runs to the right edge, ending in a 5 pixel drop.
              padding = Convert.PixelsToMillimeters(UnbreakableTextElement.SquareRootPaddingInPixels);
              float srWidth = elementSize.Width - onePixelInMm;
              float srHeight = _LineHeight - onePixelInMm;
              layers.Layer()
                    .Path(0, srHeight / 2.0f)
                    .LineTo(onePixelInMm * 3.0f, srHeight / 2.0f)
                    .LineTo(onePixelInMm * 5.0f, srHeight)
                    .LineTo(onePixelInMm * 9.0f, 0)
                    .LineTo(srWidth, 0)
                    .LineTo(srWidth, onePixelInMm * 5.0f)
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              break;
            case TextElementDecorator.Arc:
              // A single arc spans the full width with radii of half the width and an eighth of
              // the height. It sits a quarter of the height down, less 2 pixels.
              float cwidth = elementSize.Width / 2;
              float cheight = elementSize.Height / 8;
              layers.Layer()
                    .PaddingTop(elementSize.Height / 4.0f - onePixelInMm * 2.0f)
                    .Path()
                    .ArcTo(elementSize.Width, 0, cwidth, cheight)
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              break;
            case TextElementDecorator.Roughness:
              padding = Convert.PixelsToMillimeters(UnbreakableTextElement.RoughnessPaddingInPixels);
              float wr = elementSize.Width - onePixelInMm;
              float hr = _LineHeight - onePixelInMm;
              // padL is the left padding in pixels, used as a count of one-pixel steps: with 9 the
              // stroke reaches the bottom at 3 pixels and the top at 9 pixels before running
              // across.
              float padL = (float)UnbreakableTextElement.RoughnessPaddingInPixels.Left;
              float rrMiddle = padL / 3;
              float pad2 = (float)Convert.PixelsToMillimeters(2.0);
              float pad3 = (float)Convert.PixelsToMillimeters(2.0);
              layers.Layer()
                    .Path(0, hr / 2 - onePixelInMm)
                    .LineTo(rrMiddle * onePixelInMm - 0.01f, hr - pad3)
                    .LineTo(rrMiddle * onePixelInMm, hr - pad3)
                    .LineTo(padL * onePixelInMm, pad2)
                    .LineTo(wr, pad2)
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              break;
            case TextElementDecorator.LeftTriangleRectangle:
              padding = Convert.PixelsToMillimeters(UnbreakableTextElement.RectanglePaddingInPixels);
              // The left padding grows by half the row height so the content clears the triangle
              // point, which sticks out left of the box by that amount.
              padding = new Thickness(padding.Left + (_LineHeight - onePixelInMm) / 2, 
                                      padding.Top, padding.Right, padding.Bottom);
              float ltrWidth = elementSize.Width - onePixelInMm - (elementSize.Height / 2);
              float ltrHeight = _LineHeight - onePixelInMm;
              float ltrPad = ltrHeight / 2;
              layers.Layer()
                    .PaddingLeft(ltrPad)
                    .Path()
                    .DrawLines(new List<PointF>()
                    {
                      new(0, 0),
                      new(-ltrHeight/2, ltrHeight/2),
                      new(0, ltrHeight),
                      new(ltrWidth, ltrHeight),
                      new(ltrWidth, 0),
                      new(0, 0)
                    })
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              // Line to the right of the triangle
              layers.Layer()
                    .PaddingLeft(ltrPad)
                    .Path(0, 0)
                    .LineTo(0, ltrHeight)
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              // The right-pointing variant mirrors the left one and grows the right padding
              // instead.
              break;
            case TextElementDecorator.RightTriangleRectangle:
              padding = Convert.PixelsToMillimeters(UnbreakableTextElement.RectanglePaddingInPixels);
              padding = new Thickness(padding.Left, padding.Top, 
                                      padding.Right + (_LineHeight - onePixelInMm) / 2, padding.Bottom);
              float trWidth = elementSize.Width - onePixelInMm - (elementSize.Height / 2);
              float trHeight = _LineHeight - onePixelInMm;
              float trPad = 0;
              // After a rectangle or left-triangle group, the shape moves half a pixel left and
              // widens by the same amount so the two strokes overlap.
              if (previousElement is UnbreakableTextElement prev2)
              {
                if (prev2.Decorator == TextElementDecorator.Rectangle || prev2.Decorator == TextElementDecorator.LeftTriangleRectangle)
                {
                  trPad = -onePixelInMm/2;
                  trWidth += onePixelInMm/2;
                }
              }

              layers.Layer()
                    .PaddingLeft(trPad)
                    .Path()
                    .DrawLines(new List<PointF>()
                    {
                      new(trWidth, 0),
                      new(trWidth + trHeight / 2, trHeight / 2),
                      new(trWidth, trHeight),
                      new(0, trHeight),
                      new(0, 0),
                      new(trWidth, 0)
                    })
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              // line2
              layers.Layer()
                    .PaddingLeft(trPad)
                    .Path(trWidth, 0)
                    .LineTo(trWidth, trHeight)
                    .StrokeThickness(onePixelInMm)
                    .Color(strokeColor);
              break;
          }

          // Add the elements
          layers.PrimaryLayer()
                .AlignMiddle()
                .PaddingLeft((float)padding.Left)
                .PaddingRight((float)padding.Right)
                .Row(row =>
                {
                  // Inner elements go through the same dispatch, so groups may nest. Here empty
                  // runs do count as the previous element.
                  TextElement prevElement = null;
                  foreach (var item in unbreakable.Elements)
                  {
                    // Each inner item is stretched to the full height so decorations and content
                    // share one vertical frame.
                    IContainer itemContainer = row.AutoItem().ExtendVertical();
                    AddTextElement(itemContainer, item, prevElement);
                    prevElement = item;
                  }
                });
        });
      }

      /// <summary>
      /// Draws a one-pixel line in its own layer at the underline position from the top. The caller
      /// places the content in the returned primary layer, captured inside the Layers callback, so
      /// both share the same box.
      /// </summary>
      private IContainer AddUnderline(IContainer container, TextElement textElement)
      {
        IContainer mainLayer = null;

        container.Layers(layers =>
        {
          layers.Layer()
                .AlignTop()
                .PaddingTop(_UnderlinePosition)
                .LineHorizontal(_UnderlineThickness)
                .LineColor(GetColor(textElement));

          mainLayer = layers.PrimaryLayer();
        });
        return mainLayer;
      }
    }
  }
}
