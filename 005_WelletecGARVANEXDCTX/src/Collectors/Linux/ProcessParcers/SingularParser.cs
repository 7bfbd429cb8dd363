/*
 * Runs the configured command and returns its whole output with surrounding spaces, tabs and line
 * breaks trimmed.
 */
using System.IO;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux.ProcessParcers;

internal class SingularParser: ParserBase
{
    public SingularParser() { }

    public string Parse()
    {
        using (StreamReader mainReader = StartProcess())
        {
            return mainReader.ReadToEnd().Trim(' ','\t','\r','\n');
        }
    }
}
