using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welletec.Polynom.Tools.Tests;

internal static class TestSetup
{
    /// <summary>Data and log files of the run go to a temporary folder.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        Common.Environment.DataPath = Path.Combine(Path.GetTempPath(), "welletec_tools_" + Guid.NewGuid().ToString("N"));
    }

    public static string TempFile(string name) => Path.Combine(Common.Environment.DataPath, Guid.NewGuid().ToString("N"), name);
}
