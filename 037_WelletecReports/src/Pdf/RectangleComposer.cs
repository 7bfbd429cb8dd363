/*
 * Draws a report rectangle at its begin point with four separately sized borders, then places its
 * image and text in the area left inside those borders. Each border width is converted from
 * millimetres once. It is reused for the border calls, the inner size, and the right and bottom
 * text offsets.
 */
using System;
using Welletec.Pdf;

namespace Welletec.Reports.Pdf
{
    /// <summary>
    /// Прямоугольник
    /// </summary>
    internal class RectangleComposer : IComposer
    {
        /// <summary>
        /// Прямоугольник
        /// </summary>
        private readonly Rectangle _Rectangle;

        
        public RectangleComposer(Rectangle rectangle)
        {
            _Rectangle = rectangle ?? throw new ArgumentNullException(nameof(rectangle));
        }


        public void ComposeTo(IContainer container)
        {
            var rect = _Rectangle.Bounds;

            var borderLeftThickness = Helpers.MillimetersToThickness(_Rectangle.BorderThickness.Left);
            var borderTopThickness = Helpers.MillimetersToThickness(_Rectangle.BorderThickness.Top);
            var borderRightThickness = Helpers.MillimetersToThickness(_Rectangle.BorderThickness.Right);
            var borderBottomThickness = Helpers.MillimetersToThickness(_Rectangle.BorderThickness.Bottom);

            // Only half of each opposite border pair is subtracted: a width of 50 with left and
            // right borders of 2 leaves 50 - (2 + 2) / 2 = 48.
            var availableSpace = new Size(rect.Width - (borderLeftThickness + borderRightThickness) / 2,
                                          rect.Height - (borderTopThickness + borderBottomThickness) / 2);

            container.PaddingLeft((float)rect.BeginPoint.X)
                     .PaddingTop((float)rect.BeginPoint.Y)
                     .Width((float)rect.Width)
                     .Height((float)rect.Height)
                     .BorderLeft(borderLeftThickness)
                     .BorderTop(borderTopThickness)
                     .BorderRight(borderRightThickness)
                     .BorderBottom(borderBottomThickness)
                     .Element(e =>
                     {
                         // Right-aligned content is padded in from the right by the right border
                         // width, and other alignments get no padding.
                         return _Rectangle.Text.HorizontalAlignment == HorizontalAlignment.Right
                                ? e.PaddingRight(borderRightThickness)
                                : e;
                     })
                     .Element(e =>
                     {
                         // Text height is the larger of line height times line count and the
                         // measured size: line height 4 with 3 lines and a measured height of 10
                         // gives 12.
                         var textHeight = Math.Max(_Rectangle.Text.LineHeight * _Rectangle.Text.Lines.Count,
                                                   _Rectangle.Text.GetSize().Height);

                         // Bottom-aligned text, or text taller than the available height, is moved
                         // up by the bottom border width.
                         return _Rectangle.Text.VerticalAlignment == VerticalAlignment.Bottom ||
                                availableSpace.Height < textHeight
                                ? e.TranslateY(-borderBottomThickness)
                                : e;
                     })
                     .Layers(layers =>
                     {
                         // The primary layer is left empty. The image and the text each get their
                         // own layer, both limited to availableSpace.
                         layers.PrimaryLayer();
                         layers.Layer()
                               .Image(_Rectangle.Image, availableSpace);
                         layers.Layer()
                               .Text(_Rectangle.Text, availableSpace);
                     });
        }
    }
}
