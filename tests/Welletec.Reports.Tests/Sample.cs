using SkiaSharp;
using Welletec.ComplexValues;
using Welletec.Reports.Builder;
using Welletec.Reports.Environment;

namespace Welletec.Reports.Tests;

/// <summary>
/// A one-page template (a title rectangle filled by OCL, an image, an output area of 20 rows for the
/// "item" objects) and the data to fill it.
/// </summary>
internal static class Sample
{
    public const int AreaRows = 20;

    public static Document CreateTemplate(string imagePath)
    {
        var template = Document.Create(DocumentType.Template);
        template.Description.Name = "Items";
        var page = template.Pages.Add();
        page.Width = 210;
        page.Height = 297;

        var title = (Rectangle)page.Elements.Add(PageElementType.Rectangle);
        title.BeginPoint = new Point(20, 10);
        title.EndPoint = new Point(190, 25);
        title.TemplateData.Attributes.Add("Ocl", AttributeValueType.String).Value = "title";

        var picture = (Rectangle)page.Elements.Add(PageElementType.Rectangle);
        picture.BeginPoint = new Point(20, 30);
        picture.EndPoint = new Point(60, 70);
        picture.Image.LoadFromFile(imagePath);

        var area = (OutputArea)page.Elements.Add(PageElementType.OutputArea);
        area.BeginPoint = new Point(20, 80);
        area.EndPoint = new Point(20, 80);
        area.AddColumns(1, 20);
        area.AddColumns(1, 150);
        area.AddRows(AreaRows, 8);

        var model = template.TemplateData.OutputModels.Add();
        model.OutputAreas.Add(area.Id);
        var section = model.Sections.Add();
        section.Expression = "item";
        // Column 0 takes the row numbers (the output model's numerator), column 1 the item name.
        section.MainTable.Columns.Insert(1);
        section.MainTable[0, 1].Expression = "name";
        return template;
    }

    public static DataSource CreateData(int items)
    {
        var tree = ProcessableObjectTree.Create("root");
        var doc = new ProcessableObject("dse", tree) { Name = "Assembly" };
        doc.Attributes.Add(new ProcessableObjectAttribute("title", new StringValue { Value = "Parts list" }));
        tree.Root.Children.Add(doc);
        for (int i = 1; i <= items; i++)
        {
            var item = new ProcessableObject("item", tree) { Name = "Part " + i };
            item.Attributes.Add(new ProcessableObjectAttribute("num", new IntegerValue { Value = i }));
            item.Attributes.Add(new ProcessableObjectAttribute("name", new StringValue { Value = "Part " + i }));
            doc.Children.Add(item);
        }
        return new DataSource { ObjectsTree = tree };
    }

    public static string CreateImage(string folder)
    {
        var path = Path.Combine(folder, "picture.png");
        using var bitmap = new SKBitmap(80, 80);
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(SKColors.White);
            using var paint = new SKPaint { Color = SKColors.SteelBlue };
            canvas.DrawCircle(40, 40, 35, paint);
        }
        using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        File.WriteAllBytes(path, data.ToArray());
        return path;
    }

    public static ReportBuilderConfiguration CreateConfiguration()
    {
        var configuration = new ReportBuilderConfiguration();
        configuration.DseFilter = "dse";
        return configuration;
    }
}

/// <summary>Hands the builder one template, the configuration and the data.</summary>
internal sealed class Provider : IReportBuilderDataProvider, IReportBuilderDataProviderAsync
{
    private readonly List<Document> _Templates;
    private readonly ReportBuilderConfiguration _Configuration;
    private readonly DataSource _Data;

    public Provider(ReportBuilderConfiguration configuration, DataSource data, params Document[] templates)
    {
        _Configuration = configuration;
        _Data = data;
        _Templates = templates.ToList();
    }

    public ExtensionsContext GetExtensionsContext(Logger logger) => new ExtensionsContext();
    public ReportBuilderConfiguration GetConfiguration(Logger logger) => _Configuration;
    public ReportBuilderParameters GetParameters(Logger logger) => new ReportBuilderParameters();
    public List<Document> GetTemplates(Logger logger) => _Templates;
    public DataSource GetDataSource(Logger logger) => _Data;

    Task<ExtensionsContext> IReportBuilderDataProviderAsync.GetExtensionsContext(Logger logger, CancellationToken token) => Task.FromResult(GetExtensionsContext(logger));
    Task<ReportBuilderConfiguration> IReportBuilderDataProviderAsync.GetConfiguration(Logger logger, CancellationToken token) => Task.FromResult(_Configuration);
    Task<ReportBuilderParameters> IReportBuilderDataProviderAsync.GetParameters(Logger logger, CancellationToken token) => Task.FromResult(GetParameters(logger));
    Task<List<Document>> IReportBuilderDataProviderAsync.GetTemplates(Logger logger, CancellationToken token) => Task.FromResult(_Templates);
    Task<DataSource> IReportBuilderDataProviderAsync.GetDataSource(Logger logger, CancellationToken token) => Task.FromResult(_Data);
}
