using Welletec.MSILogParser;

namespace Welletec.GARVANEX.Common.Tests;

public class MsiLogParserTests
{
    [Fact]
    public async Task FailedCriticalActionIsReported()
    {
        string log = Path.Combine(Path.GetTempPath(), $"msi_{Guid.NewGuid():N}.log");
        File.WriteAllLines(log, new[]
        {
            "=== Verbose logging started: 01.03.2025  10:00:00  Build type: SHIP UNICODE 5.00.10011.00 ===",
            "MSI (c) (AC:B0) [10:00:01:000]: Doing action: LaunchConditions",
            "Action start 10:00:01: LaunchConditions.",
            "MSI (c) (AC:B0) [10:00:01:100]: Product: Demo -- Error 1708. Installation failed.",
            "Action ended 10:00:01: LaunchConditions. Return value 3.",
            "MSI (c) (AC:B0) [10:00:02:000]: MainEngineThread is returning 1603",
        });
        try
        {
            var parser = new MSILogParser.MSILogParser();
            string result = await parser.ParsingFileAsync(log);
            // LaunchConditions is a critical action of the embedded defaults, so its failure is listed.
            Assert.Contains("LaunchConditions", result);
            Assert.Contains("Во время установки произошла неустранимая ошибка.", result);
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "MSIParserConfig", "CriticalActions.conf")));
            Assert.Equal("Файл недоступен", await parser.ParsingFileAsync(log + ".missing"));
        }
        finally
        {
            File.Delete(log);
        }
    }

    [Fact]
    public async Task ALogCutOffInAPropertyChangeLineIsStillReported()
    {
        var parser = new MSILogParser.MSILogParser();
        string result = await parser.ParsingTextAsinc(string.Join("\n",
            "=== Verbose logging started: 01.03.2025  10:00:00  Build type: SHIP UNICODE 5.00.10011.00 ===",
            "MSI (c) (AC:B0) [10:00:01:000]: Doing action: LaunchConditions",
            "Action start 10:00:01: LaunchConditions.",
            "Action ended 10:00:01: LaunchConditions. Return value 3.",
            "MSI (c) (AC:B0) [10:00:02:000]: PROPERTY CHANGE: Adding INSTALLDIR prop"));
        Assert.Contains("LaunchConditions", result);
    }
}
