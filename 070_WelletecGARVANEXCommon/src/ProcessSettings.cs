using System.Runtime.Versioning;

namespace Welletec.GARVANEX.Common;
public static class ProcessSettings {
    // Used throughout the application including ProcessWrapper for command stdout
    public static bool NoConsoleOutput { get; set; } = true;

    // Optional convenience method
    public static void SetConsole(bool console) => NoConsoleOutput = !console;
}
