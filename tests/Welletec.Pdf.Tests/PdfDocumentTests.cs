using System.Text;
using System.Text.RegularExpressions;
using SkiaSharp;
using Welletec.Pdf;
using Welletec.Pdf.Outlines;
using Xunit;

namespace Welletec.Pdf.Tests;

public class PdfDocumentTests
{
    private static byte[] Save(PdfDocument document)
    {
        using var stream = new MemoryStream();
        document.SaveTo(stream);
        return stream.ToArray();
    }

    private static int PageCount(byte[] pdf) => Regex.Matches(Encoding.Latin1.GetString(pdf), @"/Type\s*/Page\b").Count;

    private static void Fill(SKCanvas canvas, Welletec.Pdf.Size size)
    {
        using var paint = new SKPaint { Color = SKColors.Black };
        canvas.DrawRect(SKRect.Create(size.Width, size.Height), paint);
    }

    [Fact]
    public void EachPageCallGivesAPageOfAValidPdf()
    {
        var document = PdfDocument.Create(container =>
        {
            for (var i = 0; i < 2; i++)
            {
                container.Page(page =>
                {
                    page.Size(210, 297, Unit.Millimetre);
                    page.Content().PaddingLeft(20).PaddingTop(20).Text($"Page {i}").Style(TextStyle.Default.FontSize(20));
                });
            }
        });

        var pdf = Save(document);

        Assert.StartsWith("%PDF-", Encoding.ASCII.GetString(pdf, 0, 8));
        Assert.Equal(2, PageCount(pdf));
        // The file's cross-reference table is readable by the library's own parser.
        Assert.NotEqual(0, PdfFileLayout.Read(pdf).CatalogObjectNumber);
    }

    [Fact]
    public void ColumnItemsAndTableRowsThatDoNotFitGoToTheNextPage()
    {
        var column = PdfDocument.Create(container => container.Page(page =>
        {
            page.Size(100, 250, Unit.Millimetre);
            page.Content().Column(items =>
            {
                // 100 mm items: two fit a 250 mm page, so five take three pages.
                for (var i = 0; i < 5; i++)
                {
                    items.Item().Height(100).Canvas(Fill);
                }
            });
        }));
        var table = PdfDocument.Create(container => container.Page(page =>
        {
            page.Size(100, 250, Unit.Millimetre);
            page.Content().Table(rows =>
            {
                rows.ColumnsDefinition(columns => columns.ConstantColumn(50));
                // Ten 40 mm rows: six fit a 250 mm page, the other four go to the second.
                for (uint i = 1; i <= 10; i++)
                {
                    rows.Cell().Row(i).Column(1).Height(40);
                }
            });
        }));

        Assert.Equal(3, PageCount(Save(column)));
        Assert.Equal(2, PageCount(Save(table)));
    }

    [Fact]
    public void LayersShareTheSpaceOfThePrimaryLayerInThePageUnit()
    {
        IPdfDocument document = PdfDocument.Create(container => container.Page(page =>
        {
            page.Size(200, 100, Unit.Pixel);
            page.Content().Layers(layers =>
            {
                layers.PrimaryLayer().Width(200, Unit.Pixel).Height(100, Unit.Pixel);
                layers.Layer().PaddingLeft(50).PaddingTop(20).Width(10).Height(10).Canvas(Fill);
                // Text too tall for its 10 px box is shrunk to fit it.
                layers.Layer().PaddingLeft(100).PaddingTop(60).Width(100).Height(10).ScaleToFit().Text("Hg").Style(TextStyle.Default.FontSize(200));
            });
        }));

        var image = Assert.Single(document.ConvertToImages());
        using var bitmap = SKBitmap.Decode(image);

        Assert.Equal((200, 100), (bitmap.Width, bitmap.Height));
        Assert.Equal(SKColors.Black, bitmap.GetPixel(55, 25));
        Assert.Equal(SKColors.White, bitmap.GetPixel(45, 25));
        var inked = Enumerable.Range(100, 100).SelectMany(x => Enumerable.Range(50, 50).Select(y => (x, y)))
            .Where(p => bitmap.GetPixel(p.x, p.y).Red < 128).Select(p => p.y).ToList();
        Assert.NotEmpty(inked);
        Assert.True(inked.Min() >= 59 && inked.Max() <= 71, $"text rows {inked.Min()}..{inked.Max()}");
    }

    [Fact]
    public void AFileWithoutCrossReferencesIsRejectedWithTheLibraryMessage()
    {
        var error = Assert.Throws<PdfDocumentStructureException>(() => PdfFileLayout.Read(Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj\n<<>>\nendobj\n")));

        Assert.False(string.IsNullOrEmpty(error.Message));
        Assert.Equal(Resources.CrossReferenceTableNotFound, error.Message);
    }

    [Fact]
    public void ADamagedArrayInTheTrailerIsRejectedInsteadOfReadForever()
    {
        var data = Encoding.ASCII.GetBytes("%PDF-1.4\nxref\n0 0\ntrailer\n<< /ID [ ) ] >>\nstartxref\n9\n%%EOF\n");
        var read = Task.Run(() => PdfFileLayout.Read(data));

        Assert.Equal(0, Task.WaitAny(read, Task.Delay(TimeSpan.FromSeconds(10))));
        Assert.IsType<PdfDocumentStructureException>(read.Exception?.InnerException);
    }
}
