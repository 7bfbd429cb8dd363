using Welletec.Reports.Scripting;
using Xunit;

namespace Welletec.Reports.Tests;

/// <summary>Compiles the configuration's global functions into the scripts project.</summary>
public class ScriptsCompilationTests
{
    private static ScriptsBuildingResult Compile(string name, string body)
    {
        var configuration = Sample.CreateConfiguration();
        // A new function has no return type, which the signature takes as void.
        var function = configuration.Scripts.Add(name);
        function.Body = body;
        var factory = new ScriptsProjectFactory();
        factory.AddGlobalFunctions(new[] { function });
        return new ScriptEngineFactory(factory).Compile();
    }

    [Fact]
    public void GlobalFunctionWithoutReturnTypeCompiles()
    {
        var result = Compile("WriteNote", "System.Diagnostics.Debug.WriteLine(\"note\");");

        Assert.Empty(result.Errors);
        Assert.NotNull(result.Assembly);
    }

    [Fact]
    public void ErrorIsPlacedOnItsLineAndColumnOfTheScriptBody()
    {
        var result = Compile("Broken", "var count = 1;" + System.Environment.NewLine + "missing = count;");

        var error = Assert.Single(result.Errors);
        Assert.Contains("missing", error.Message);
        Assert.Equal(1, error.StartLine);
        Assert.Equal(0, error.StartColumn);
    }
}
