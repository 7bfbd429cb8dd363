/*
 * Holds one parsed dictionary key, without its leading slash, and a copy of the raw bytes of its
 * value.
 */
namespace Welletec.Pdf.Outlines;

internal class PdfDictionaryEntry
{
    internal PdfDictionaryEntry(string name, byte[] value)
    {
        Name = name;
        Value = value;
    }

    internal string Name { get; }

    internal byte[] Value { get; }
}
