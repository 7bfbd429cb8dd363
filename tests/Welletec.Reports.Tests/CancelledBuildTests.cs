using Welletec.Reports.Builder;
using Xunit;

namespace Welletec.Reports.Tests;

/// <summary>A build cancelled by its caller leaves the builder ready for the next build.</summary>
public class CancelledBuildTests
{
    [Fact]
    public async Task CancelAfterPreparationEndsTheBuildAndLaterBuildsRun()
    {
        var folder = Directory.CreateTempSubdirectory("reports").FullName;
        using var builder = new ReportBuilder();
        using var cancel = new CancellationTokenSource();
        // The caller cancels once the data is loaded, before the build itself starts.
        builder.Events.AfterPrepareBuild += (_, _) => cancel.Cancel();

        await builder.StartBuildAsync(new Provider(Sample.CreateConfiguration(), Sample.CreateData(3), Sample.CreateTemplate(Sample.CreateImage(folder))), cancel.Token);

        Assert.Null(builder.Reports);

        builder.StartBuild(new Provider(Sample.CreateConfiguration(), Sample.CreateData(3), Sample.CreateTemplate(Sample.CreateImage(folder))));

        var page = Assert.Single(Assert.Single(builder.Reports).Pages);
        Assert.Equal("Part 3", page.Elements.OfType<Table>().Single()[2, 1].Text.Value);
    }
}
