/*
 * Holds the command, arguments and separator for the derived parsers and starts that command for
 * them. WithProcessToParse sets all three and returns the same instance, so callers cast back to
 * the derived type to call Parse. A reused parser keeps its settings until it is configured again.
 */
using System.Diagnostics;
using System.IO;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux.ProcessParcers;

// Базовый класс парсеров
internal class ParserBase
{
    public string ParsableProcessName {
        get => parsableProcessName; private set => parsableProcessName = value; }

    public string ParsableArguments { get => parsableArguments; private set => parsableArguments = value; }

    public string Separator { get => separator; private set => separator = value; }

    private string parsableProcessName = "";
    private string parsableArguments = "";
    private string separator = " ";

    public ParserBase() { }

    /// <summary>
    /// Separator defaults to a single space, so a call that omits it resets any earlier separator.
    /// </summary>
    public ParserBase WithProcessToParse(string ProcessName, string Arguments, string Separator = " ")
    {
        ParsableProcessName = ProcessName;
        ParsableArguments = Arguments;
        this.Separator = Separator;
        return this;
    }

    /// <summary>
    /// No shell is used, so pipes need an explicit bash -c; callers read and dispose the returned
    /// output stream.
    /// </summary>
    protected StreamReader StartProcess()
    {
        ProcessStartInfo pStartInfo = new ProcessStartInfo();
        pStartInfo.FileName = ParsableProcessName;
        pStartInfo.Arguments = ParsableArguments;
        pStartInfo.UseShellExecute = false;
        pStartInfo.CreateNoWindow = true;
        pStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        pStartInfo.RedirectStandardOutput = true;
        pStartInfo.RedirectStandardError = true;

        Process process = new Process() { StartInfo = pStartInfo };
        using (process)
        {
            process.Start();
            return process.StandardOutput;
        }
    }
}
