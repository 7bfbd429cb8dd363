using Welletec.Reports.Builder;
using Xunit;

namespace Welletec.Reports.Tests;

/// <summary>Builds reports from a template made in code (<see cref="Sample"/>) and exports them.</summary>
public class ReportTests
{
    private static (ReportBuilder Builder, List<string> Errors) NewBuilder()
    {
        var builder = new ReportBuilder();
        var errors = new List<string>();
        builder.Logger.EntryAdded += (_, e) =>
        {
            if (e.Entry.Level >= LogEntryLevel.Error)
                errors.Add(e.Entry.Message + " " + e.Entry.Description);
        };
        return (builder, errors);
    }

    private static string Cell(Page page, int row, int column) =>
        page.Elements.OfType<Table>().Single()[row, column].Text.Value;

    [Fact]
    public void StartBuildFillsTemplateAndBreaksTableOverPages()
    {
        var folder = Directory.CreateTempSubdirectory("reports").FullName;
        var template = Sample.CreateTemplate(Sample.CreateImage(folder));
        template.TemplateData.AfterBuildScript.Body = "args.DocumentBuilder.Report.Description.Name = \"Built by script\";";
        var (builder, errors) = NewBuilder();
        using (builder)
        {
            builder.StartBuild(new Provider(Sample.CreateConfiguration(), Sample.CreateData(30), template));

            Assert.Empty(errors);
            var report = Assert.Single(builder.Reports);
            Assert.Equal("Built by script", report.Description.Name);
            // 30 items in an area of 20 rows: a full first page, the rest on a second.
            Assert.Equal(2, report.Pages.Count);
            var first = report.Pages[0];
            Assert.Equal("Parts list", first.Elements.OfType<Rectangle>().First().Text.Value);
            Assert.False(first.Elements.OfType<Rectangle>().ElementAt(1).Image.IsEmpty);
            Assert.Equal("01", Cell(first, 0, 0));
            Assert.Equal("Part 20", Cell(first, 19, 1));
            Assert.Equal("Part 21", Cell(report.Pages[1], 0, 1));
            Assert.Equal("Part 30", Cell(report.Pages[1], 9, 1));
            Assert.Equal(string.Empty, Cell(report.Pages[1], 10, 1));

            var pdf = System.Environment.GetEnvironmentVariable("REPORT_PDF") ?? Path.Combine(folder, "report.pdf");
            report.ToPdf(pdf);
            Assert.StartsWith("%PDF", File.ReadAllText(pdf)[..4]);
        }
    }

    [Fact]
    public async Task StartBuildAsyncBuildsTheSameReport()
    {
        var template = Sample.CreateTemplate(Sample.CreateImage(Directory.CreateTempSubdirectory("reports").FullName));
        var (builder, errors) = NewBuilder();
        using (builder)
        {
            await builder.StartBuildAsync(new Provider(Sample.CreateConfiguration(), Sample.CreateData(5), template), CancellationToken.None);

            Assert.Empty(errors);
            var report = Assert.Single(builder.Reports);
            Assert.Equal("Part 5", Cell(Assert.Single(report.Pages), 4, 1));
        }
    }

    [Fact]
    public void ToPdfStreamAndToImagesGiveOnePageImageEach()
    {
        var template = Sample.CreateTemplate(Sample.CreateImage(Directory.CreateTempSubdirectory("reports").FullName));
        template.Pages.Add();

        using var pdf = new MemoryStream();
        template.ToPdf(pdf);
        var images = template.ToImages();

        Assert.True(pdf.Length > 1000);
        Assert.Equal(2, images.Count);
        Assert.All(images, image => Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, image[..4]));
    }

    [Fact]
    public void LongTextWrapsOntoNextRowsOfTheArea()
    {
        var template = Sample.CreateTemplate(Sample.CreateImage(Directory.CreateTempSubdirectory("reports").FullName));
        var data = Sample.CreateData(2);
        var first = data.ObjectsTree.FindInstancesOf("item")[0];
        var words = string.Join(" ", Enumerable.Range(1, 40).Select(i => "word" + i));
        first.Attributes["name"].Value = new Welletec.ComplexValues.StringValue { Value = words };
        var (builder, errors) = NewBuilder();
        using (builder)
        {
            builder.StartBuild(new Provider(Sample.CreateConfiguration(), data, template));

            Assert.Empty(errors);
            var page = Assert.Single(Assert.Single(builder.Reports).Pages);
            var rows = Enumerable.Range(0, Sample.AreaRows).Select(row => Cell(page, row, 1)).TakeWhile(text => text != "Part 2").ToList();
            Assert.True(rows.Count > 1);
            Assert.StartsWith("word1 ", rows[0]);
            Assert.Equal(words, string.Join(" ", rows.Select(text => text.Trim())));
            Assert.Equal("Part 2", Cell(page, rows.Count, 1));
        }
    }

    [Fact]
    public void ScriptWithMissingFieldFailsWithCompilerErrors()
    {
        var template = Sample.CreateTemplate(Sample.CreateImage(Directory.CreateTempSubdirectory("reports").FullName));
        template.TemplateData.BeforeBuildScript.Body = "args.NoSuchField = 1;";
        var (builder, errors) = NewBuilder();
        using (builder)
        {
            builder.StartBuild(new Provider(Sample.CreateConfiguration(), Sample.CreateData(3), template));

            Assert.Null(builder.Reports);
            Assert.Contains(errors, error => error.Contains("NoSuchField"));
            Assert.Contains(errors, error => error.Contains(Resources.ScriptsLibraryBuildFailed));
        }
    }

    [Fact]
    public void V7TemplateIsConvertedOnLoad()
    {
        using var stream = new MemoryStream(V7File.Create("Old list"));

        var document = Document.Load(stream);

        Assert.Equal("A1", document.Description.Attributes["Code"].Value);
        var page = Assert.Single(document.Pages);
        Assert.Equal(210, page.Width);
        var line = Assert.Single(page.Elements.OfType<Line>());
        // V7 measures Y upwards from the bottom edge; the converted page measures it downwards.
        Assert.Equal(97, line.BeginPoint.Y, 3);

        var description = new TemplateDescription { Id = Guid.NewGuid(), Name = "Old list", Content = V7File.Create("Old list") };
        var converted = Assert.Single(TemplatesConverter.Convert(null, new[] { description }));
        Assert.Equal(description.Id, converted.Id);
        Assert.Equal("A1", description.Code);
        Assert.Single(Assert.Single(converted.Pages).Elements.OfType<Line>());
    }
}
