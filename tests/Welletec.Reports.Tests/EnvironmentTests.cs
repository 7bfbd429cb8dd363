using Npgsql;
using Welletec.Data;
using Welletec.Profiles;
using Welletec.Reports.Environment;
using Xunit;

namespace Welletec.Reports.Tests;

/// <summary>The builder's configuration file and the templates library (a profile on the throwaway PostgreSQL).</summary>
public class EnvironmentTests
{
    [Fact]
    public void ConfigurationIsSavedAndLoadedAsJson()
    {
        var configuration = Sample.CreateConfiguration();
        configuration.MinimizeReprintedPages = false;
        configuration.ToolsSortOrder = new[] { new KeyValuePair<string, IReadOnlyList<string>>("tool", new[] { "a", "b" }) };
        configuration.RebuildProcessableTreeScript.Body = "return tree;";
        configuration.Scripts.Add("ocl_Upper").Body = "return \"X\";";
        var file = Path.Combine(Directory.CreateTempSubdirectory("reports").FullName, "builder.json");

        configuration.Save(file);
        var loaded = ReportBuilderConfiguration.Load(file);
        var copy = ReportBuilderConfiguration.FromJson(configuration.ToJson());

        foreach (var read in new[] { loaded, copy })
        {
            Assert.Equal("dse", read.DseFilter);
            Assert.False(read.MinimizeReprintedPages);
            Assert.Equal(new[] { "a", "b" }, Assert.Single(read.ToolsSortOrder).Value);
            Assert.Equal("return tree;", read.RebuildProcessableTreeScript.Body);
            Assert.True(read.RebuildProcessableTreeScript.IsSystem);
            Assert.Equal("return \"X\";", read.Scripts["ocl_Upper"].Body);
        }
        Assert.Throws<ArgumentException>(() => ReportBuilderConfiguration.FromJson(string.Empty));
        Assert.Throws<FileNotFoundException>(() => ReportBuilderConfiguration.Load(file + ".missing"));
    }

    [Fact]
    public void StringIdDecodesEveryCharacterIntoTheGuid()
    {
        var decode = typeof(TemplatesRepositoryFactory).Assembly.GetType("Welletec.Reports.Environment.Globals")!.GetMethod("StringIdToGuid")!;

        // Character 20 carries the low 2 bits of the first three parts, character 21 those of the fourth.
        Assert.Equal(new Guid([3, 0, 0, 0, 3, 0, 0, 0, 3, 0, 0, 0, 3, 0, 0, 0]), decode.Invoke(null, ["aaaaaaaaaaaaaaaaaaaa.d"]));
        Assert.Equal(new Guid([2, 0, 0, 0, 1, 0, 0, 0, 3, 0, 0, 0, 3, 0, 0, 0]), Welletec.Reports.Globals.StringIdToGuid("aaaaaaaaaaaaaaaaaaaaNd"));
    }

    [Fact]
    public void LibraryGivesTemplateAndTemplateMergedWithItsBase()
    {
        var server = new NpgsqlConnectionStringBuilder(System.Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
                                                       ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set"));
        System.Environment.SetEnvironmentVariable("WELLETEC_COD_PATH", Directory.CreateTempSubdirectory("welletec_cod_").FullName);
        var database = $"welletec_reports_{Guid.NewGuid():N}";
        var location = new RepositoryLocation($"pgsql://Server={server.Host};Port={server.Port};Database={database};User ID={server.Username};Password={server.Password}");
        try
        {
            CheckLibrary(location);
        }
        finally
        {
            NpgsqlConnection.ClearAllPools();
            using var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = "postgres" }.ConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{database}\" WITH (FORCE)", connection);
            command.ExecuteNonQuery();
        }
    }

    private static void CheckLibrary(RepositoryLocation location)
    {
        var manager = new RepositoriesManager();
        manager.CreateRepository(location, null);
        manager.SetCurrentRepositoryLocation(location);
        ProfilesManager.Create(new Guid("2199e8d6-5567-48e8-ac22-a70830571240"), "Vertical");

        var frame = Document.Create(DocumentType.Template);
        frame.Description.Name = "Frame";
        frame.Pages.Add().Elements.Add(PageElementType.Rectangle);
        var derived = Sample.CreateTemplate(Sample.CreateImage(Directory.CreateTempSubdirectory("reports").FullName));
        derived.Pages[0].TemplateData.BaseReport = "Frame";
        derived.Pages[0].TemplateData.BaseReportPageIndex = 0;
        var library = new TemplatesLibrary(TemplatesRepositoryFactory.Create());
        library.Add(frame);
        library.Add(derived);

        var readOnly = new ReadOnlyTemplatesLibrary();
        var plain = readOnly.GetDocument(derived.Id);
        var merged = readOnly.GetMergedDocument("Items");

        Assert.Equal(2, readOnly.GetAll().Count);
        Assert.Equal(3, plain.Pages[0].Elements.Count);
        Assert.Equal(4, merged.Pages[0].Elements.Count);
        Assert.IsType<Rectangle>(merged.Pages[0].Elements[0]);
        // The output model follows its area, which the loaded copy keeps under the same id.
        var area = merged.Pages[0].Elements.OfType<OutputArea>().Single();
        Assert.Contains(area.Id, merged.TemplateData.OutputModels.Single().OutputAreas);
        Assert.NotEmpty(plain.Pages[0].Elements.OfType<Rectangle>().ElementAt(1).Image.Content);
        Assert.Throws<ArgumentOutOfRangeException>(() => readOnly.GetDocument(Guid.NewGuid()));
        // The repository keeps a template's attributes JSON with the rest of its entry.
        var repository = TemplatesRepositoryFactory.Create();
        repository.Update(new TemplatesLibraryEntryModel { Id = frame.Id, Name = "Frame", Attributes = "[{\"name\":\"Shift\"}]" });
        Assert.Equal("[{\"name\":\"Shift\"}]", repository.ReadById(frame.Id).Attributes);

        // A loaded template builds like the one it was saved from.
        using var builder = new Welletec.Reports.Builder.ReportBuilder();
        builder.StartBuild(new Provider(Sample.CreateConfiguration(), Sample.CreateData(3), merged));
        var page = Assert.Single(Assert.Single(builder.Reports).Pages);
        Assert.Equal("Part 3", page.Elements.OfType<Table>().Single()[2, 1].Text.Value);
    }
}
