using Welletec.ComplexValues;
using Welletec.Reports.Builder;
using Xunit;

namespace Welletec.Reports.Tests;

/// <summary>
/// Change-registration sheets (a template of type "ЛР") are placed into the document their change records name.
/// </summary>
public class ChangesListSheetsTests
{
    [Fact]
    public void EverySheetOfADocumentsChangeListGoesIntoThatDocument()
    {
        var folder = Directory.CreateTempSubdirectory("reports").FullName;
        var document = Sample.CreateTemplate(Sample.CreateImage(folder));
        var sheets = Sample.CreateTemplate(Sample.CreateImage(folder));
        sheets.Description.Name = "Changes";
        sheets.Description.Attributes.Add("Type", AttributeValueType.String).Value = "ЛР";
        sheets.TemplateData.OutputModels[0].Sections[0].Expression = "changing";
        // 25 change records for the document: more than the 20 rows of one sheet. The first starts its sheets.
        var data = Sample.CreateData(3);
        var dse = data.ObjectsTree.FindInstancesOf("dse")[0];
        var changes = Enumerable.Range(1, 25).Select(i =>
        {
            var change = new ProcessableObject("changing", data.ObjectsTree) { Name = "Change " + i };
            change.Attributes.Add(new ProcessableObjectAttribute("name", new StringValue { Value = "Change " + i }));
            dse.Children.Add(change);
            return change;
        }).ToList();
        changes[0].Attributes.Add(new ProcessableObjectAttribute("StartNewPage", new BooleanValue { Value = true }));
        using var builder = new ReportBuilder();
        // The records name the document once it is built.
        builder.Events.AfterBuildDocument += (sender, args) =>
        {
            if (args.DocumentBuilder.Template == document)
                sender.DataSource.ObjectsTree.FindInstancesOf("changing")[0].Attributes.Add(
                    new ProcessableObjectAttribute("report_id", new StringValue { Value = args.DocumentBuilder.Report.Id.ToString("N") }));
        };

        builder.StartBuild(new Provider(Sample.CreateConfiguration(), data, document, sheets));

        var report = Assert.Single(builder.Reports);
        Assert.Equal(3, report.Pages.Count);
        Assert.Equal("Part 3", report.Pages[0].Elements.OfType<Table>().Single()[2, 1].Text.Value);
        Assert.Equal("Change 1", report.Pages[1].Elements.OfType<Table>().Single()[0, 1].Text.Value);
        Assert.Equal("Change 21", report.Pages[2].Elements.OfType<Table>().Single()[0, 1].Text.Value);
    }
}
