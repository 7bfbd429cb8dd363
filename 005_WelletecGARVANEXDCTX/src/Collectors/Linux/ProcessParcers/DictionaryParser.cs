/*
 * Runs the configured command and maps each output line to a trimmed key and value around
 * Separator.
 */
using System.Collections.Generic;
using System.IO;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux.ProcessParcers;

internal class DictionaryParser:ParserBase
{
    public DictionaryParser() { }

    public Dictionary<string, string> Parse()
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        using (StreamReader reader = StartProcess())
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                try
                {
                    // Only the first two fields count: "LANG=C" split on "=" gives key "LANG" and
                    // value "C"; a line without the separator, or with a key already added, throws
                    // and is skipped.
                    string[] tLine = line.Split(Separator);
                    string Key = tLine[0].Trim(' ', '\t');
                    string Value = tLine[1].Trim(' ', '\t');
                    result.Add(Key, Value);
                }
                catch
                { }
            }
        }
        return result;
    }
}
