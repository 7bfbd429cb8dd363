/*
 * Runs the configured command and returns one list of trimmed, non-empty fields per output line,
 * split on Separator.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux.ProcessParcers;

internal class TableParser:ParserBase
{
    public TableParser() { }

    public List<List<string>> Parse()
    {
        List<List<string>> LineList = new List<List<string>>();
        using (StreamReader reader = StartProcess())
        {
            // ReadLine returning null ends the loop once the output stream is exhausted.
            string? line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line != null)
                {
                    // RemoveEmptyEntries collapses runs of the separator, so "a   b" split on " "
                    // gives ["a","b"]; an empty line adds an empty list, which still counts as a
                    // row.
                    List<string> temp_list = new List<string>(line.Split
                        (Separator, System.StringSplitOptions.RemoveEmptyEntries)
                            .Select(c => c.Trim(' ', '\t', '\r', '\n'))
                        );

                    LineList.Add(temp_list);
                }
            }
        }
        return LineList;
    }
}
