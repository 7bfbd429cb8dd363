using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace Welletec.Pdf;

/// <summary>
/// Units of length. A page's unit (<see cref="PageDescriptor.Size"/>) is the unit of every length
/// given without a unit on that page; a length given with a unit is converted into it.
/// </summary>
public enum Unit
{
    Point,
    Millimetre,
    Centimetre,
    Inch,
    /// <summary>1/96 inch.</summary>
    Pixel,
}

/// <summary>
/// Width and height in the page's units.
/// </summary>
public readonly struct Size
{
    /// <summary>Space given to content that may grow without limit (row items, unconstrained content).</summary>
    internal const float Max = 14400;

    public Size(float width, float height)
    {
        Width = width;
        Height = height;
    }

    public float Width { get; }

    public float Height { get; }

    public override string ToString() => $"{Width} x {Height}";
}

/// <summary>
/// JPEG quality of the images embedded in the PDF.
/// </summary>
public enum ImageCompressionQuality
{
    BestQuality,
    VeryHigh,
    High,
    Medium,
    Low,
    VeryLow,
}

/// <summary>
/// Output settings of a <see cref="PdfDocument"/>, read when the document is saved or rendered.
/// </summary>
public class PdfDocumentSettings
{
    public ImageCompressionQuality ImageCompressionQuality { get; set; } = ImageCompressionQuality.High;

    /// <summary>
    /// Resolution of rasterized content in the PDF, and of the page images.
    /// </summary>
    public int ImageRasterDpi { get; set; } = 96;

    internal int EncodingQuality => ImageCompressionQuality switch
    {
        ImageCompressionQuality.BestQuality => 100,
        ImageCompressionQuality.VeryHigh => 90,
        ImageCompressionQuality.High => 75,
        ImageCompressionQuality.Medium => 50,
        ImageCompressionQuality.Low => 25,
        _ => 10,
    };
}

/// <summary>
/// A document that can be rendered to page images.
/// </summary>
public interface IPdfDocument
{
    /// <summary>
    /// Renders every page into a PNG image at <see cref="PdfDocumentSettings.ImageRasterDpi"/>.
    /// </summary>
    IEnumerable<byte[]> ConvertToImages();
}

/// <summary>
/// The document being composed: each <see cref="Page"/> call adds a page set (one or more PDF pages).
/// </summary>
public interface IDocumentContainer
{
    void Page(Action<PageDescriptor> handler);
}

/// <summary>
/// A page set: its size and unit (set before the content), and its content. Content that does not fit continues on
/// further pages of the same size.
/// </summary>
public class PageDescriptor
{
    internal PageDescriptor()
    {
    }

    internal float Width { get; private set; } = 210;

    internal float Height { get; private set; } = 297;

    internal Unit Unit { get; private set; } = Unit.Millimetre;

    internal ContainerElement Root { get; } = new();

    public void Size(float width, float height, Unit unit = Unit.Millimetre)
    {
        Width = width;
        Height = height;
        Unit = unit;
    }

    public IContainer Content() => Root;
}

/// <summary>
/// A PDF document composed from pages of layout elements, written through SkiaSharp's PDF backend.
/// </summary>
public class PdfDocument : IPdfDocument
{
    private readonly List<PageDescriptor> _Pages = [];
    private readonly PdfDocumentSettings _Settings = new();

    private PdfDocument()
    {
    }

    public static PdfDocument Create(Action<IDocumentContainer> handler)
    {
        var document = new PdfDocument();
        handler(new DocumentContainer(document));
        return document;
    }

    public PdfDocumentSettings GetSettings() => _Settings;

    public void SaveTo(string file)
    {
        using var stream = File.Create(file);
        SaveTo(stream);
    }

    public void SaveTo(Stream stream)
    {
        var metadata = new SKDocumentPdfMetadata
        {
            RasterDpi = _Settings.ImageRasterDpi,
            EncodingQuality = _Settings.EncodingQuality,
            Creation = DateTime.Now,
            Modified = DateTime.Now,
        };
        using var document = SKDocument.CreatePdf(stream, metadata);
        Render((width, height) => document.BeginPage(width, height), _ => document.EndPage(), 1);
        document.Close();
    }

    IEnumerable<byte[]> IPdfDocument.ConvertToImages()
    {
        var images = new List<byte[]>();
        var scale = _Settings.ImageRasterDpi / 72f;
        SKSurface surface = null;
        Render((width, height) =>
        {
            surface = SKSurface.Create(new SKImageInfo(Math.Max(1, (int)Math.Ceiling(width * scale)), Math.Max(1, (int)Math.Ceiling(height * scale))));
            surface.Canvas.Clear(SKColors.White);
            return surface.Canvas;
        }, canvas =>
        {
            canvas.Flush();
            using var image = surface.Snapshot();
            using var data = image.Encode(SKEncodedImageFormat.Png, 100);
            images.Add(data.ToArray());
            surface.Dispose();
        }, scale);
        return images;
    }

    /// <summary>
    /// Lays out every page set: a page is begun (size in points), its content is drawn in page
    /// units, and pages are added while the content reports that more remains. Content that
    /// cannot fit even on an empty page is drawn clipped to that page, and the page set ends.
    /// </summary>
    private void Render(Func<float, float, SKCanvas> beginPage, Action<SKCanvas> endPage, float deviceScale)
    {
        foreach (var page in _Pages)
        {
            var pointsPerUnit = Units.PointsPer(page.Unit);
            Units.CurrentPage = page;
            try
            {
                page.Root.Reset();
                var available = new Size(page.Width, page.Height);
                SpacePlan plan;
                do
                {
                    plan = page.Root.Measure(available);
                    var canvas = beginPage(page.Width * pointsPerUnit, page.Height * pointsPerUnit);
                    canvas.Save();
                    canvas.Scale(pointsPerUnit * deviceScale);
                    canvas.ClipRect(SKRect.Create(available.Width, available.Height));
                    page.Root.Draw(canvas, available);
                    canvas.Restore();
                    endPage(canvas);
                }
                while (plan.Type == SpacePlanType.PartialRender);
            }
            finally
            {
                Units.CurrentPage = null;
            }
        }
    }

    private sealed class DocumentContainer(PdfDocument document) : IDocumentContainer
    {
        public void Page(Action<PageDescriptor> handler)
        {
            var page = new PageDescriptor();
            // Lengths with a unit are converted into the page's unit as they are added, so the
            // page's Size comes before its content.
            var previous = Units.CurrentPage;
            Units.CurrentPage = page;
            try
            {
                handler(page);
            }
            finally
            {
                Units.CurrentPage = previous;
            }
            document._Pages.Add(page);
        }
    }
}

/// <summary>
/// Converts lengths between units; the page being laid out gives the target unit.
/// </summary>
internal static class Units
{
    [ThreadStatic]
    internal static PageDescriptor CurrentPage;

    internal static float PointsPer(Unit unit) => unit switch
    {
        Unit.Millimetre => 72f / 25.4f,
        Unit.Centimetre => 720f / 25.4f,
        Unit.Inch => 72f,
        Unit.Pixel => 0.75f,
        _ => 1f,
    };

    /// <summary>
    /// A length in <paramref name="unit"/> expressed in the current page's unit; no unit means the page's unit.
    /// </summary>
    internal static float ToPage(float value, Unit? unit)
    {
        if (unit is null)
        {
            return value;
        }
        var pageUnit = CurrentPage?.Unit ?? Unit.Millimetre;
        return value * PointsPer(unit.Value) / PointsPer(pageUnit);
    }

    /// <summary>
    /// A font size in points expressed in the current page's unit.
    /// </summary>
    internal static float PointsToPage(float points) => ToPage(points, Unit.Point);
}
