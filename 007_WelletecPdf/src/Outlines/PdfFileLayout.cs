/*
 * Reads a PDF's classic cross-reference tables to map object numbers to byte offsets and to pick
 * up the catalog, info and size values from the trailers. Read finds the last "startxref" keyword
 * and parses the offset after it. ReadSections then walks from that section back through each
 * trailer's Prev link, and each section's subsections fill ObjectOffsets. The newest section is
 * read first and existing keys are kept, so newer offsets win over older ones. Trailer values are
 * likewise kept from the first trailer that supplies them. A section that does not start with the
 * "xref" keyword is rejected.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Welletec.Pdf.Outlines;

internal class PdfFileLayout
{
    /// <summary>
    /// The constructor is private, so instances come only from Read.
    /// </summary>
    private PdfFileLayout() => ObjectOffsets = [];

    /// <summary>
    /// Maps each in-use object number to the byte offset of its object.
    /// </summary>
    internal Dictionary<int, int> ObjectOffsets { get; }

    internal int CatalogObjectNumber { get; private set; }

    internal int InformationObjectNumber { get; private set; }

    internal int ObjectCount { get; private set; }

    internal int CrossReferenceOffset { get; private set; }

    internal static PdfFileLayout Read(byte[] data)
    {
        // CrossReferenceOffset must be set before ReadSections runs, because the walk starts from
        // it.
        var layout = new PdfFileLayout()
        {
            CrossReferenceOffset = FindLastCrossReferenceOffset(data)
        };

        layout.ReadSections(data);
        return layout;
    }

    /// <summary>
    /// Reads the token after the last "startxref" and requires it to be all digits; it throws if
    /// the keyword is missing or the token is not an integer.
    /// </summary>
    private static int FindLastCrossReferenceOffset(byte[] data)
    {
        var startxref = Encoding.ASCII.GetBytes("startxref");
        var position = FindLast(data, startxref);
        if (position < 0)
        {
            throw new PdfDocumentStructureException(Resources.CrossReferenceTableNotFound);
        }

        _ = PdfObjectParser.ReadToken(data, position + startxref.Length, out var text);
        if (!PdfObjectParser.IsInteger(text))
        {
            throw new PdfDocumentStructureException(Resources.CrossReferenceTableIsMalformed);
        }

        return int.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Compares bytes backward from the last possible start, so the latest occurrence is returned.
    /// When the pattern is longer than the data, position starts negative and -1 comes back at
    /// once; for data of 10 bytes and a 9-byte pattern, only positions 1 and 0 are tried.
    /// </summary>
    private static int FindLast(byte[] data, byte[] pattern)
    {
        var position = data.Length - pattern.Length;

        while (position >= 0)
        {
            var found = !pattern.Where((t, index) => data[position + index] != t).Any();
            if (found)
            {
                return position;
            }

            position--;
        }

        return -1;
    }

    private void ReadSections(byte[] data)
    {
        var visited = new HashSet<int>();
        var currentSectionOffset = CrossReferenceOffset;

        // The visited set stops a Prev chain that loops back to an offset already read, and the -1
        // from ApplyTrailer ends the walk.
        while (currentSectionOffset >= 0 && visited.Add(currentSectionOffset))
        {
            var position = PdfObjectParser.SkipWhitespace(data, currentSectionOffset);
            position = PdfObjectParser.ReadToken(data, position, out var token);
            if (token != "xref")
            {
                throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
            }

            position = ReadSubSections(data, position);
            position = PdfObjectParser.SkipWhitespace(data, position);
            // ReadSubSections returns the position just past "trailer", so the trailer dictionary
            // is parsed from there.
            var entries = PdfObjectParser.ParseDictionary(data, position, out _);
            currentSectionOffset = ApplyTrailer(entries);
        }
    }

    /// <summary>
    /// Each subsection header is two integers, the first object number and an entry count, followed
    /// by that many fixed 20-byte entries. The loop ends when the "trailer" keyword is reached and
    /// returns the position after it.
    /// </summary>
    private int ReadSubSections(byte[] data, int offset)
    {
        var position = offset;

        while (true)
        {
            var tokenEnd = PdfObjectParser.ReadToken(data, position, out var token);
            if (token == "trailer")
            {
                return tokenEnd;
            }

            if (!PdfObjectParser.IsInteger(token))
            {
                throw new PdfDocumentStructureException(Resources.CrossReferenceSubsectionHeaderIsMalformed);
            }

            position = PdfObjectParser.ReadToken(data, tokenEnd, out var secondToken);
            if (!PdfObjectParser.IsInteger(secondToken))
            {
                throw new PdfDocumentStructureException(Resources.CrossReferenceSubsectionHeaderIsMalformed);
            }

            var firstObjectNumber = int.Parse(token, CultureInfo.InvariantCulture);
            var entryCount = int.Parse(secondToken, CultureInfo.InvariantCulture);
            position = PdfObjectParser.SkipWhitespace(data, position);

            for (var entryIndex = 0; entryIndex < entryCount; entryIndex++)
            {
                // An entry is a 10-digit offset, a space, a 5-digit generation, a space, a type
                // byte at index 17 ('n' in use, 'f' free) and a two-byte line end. For "0000000017
                // 00000 n\r\n", object firstObjectNumber + entryIndex maps to offset 17.
                var text = Encoding.ASCII.GetString(data, position, 20);
                var objectNumber = firstObjectNumber + entryIndex;

                // Free entries are skipped, and a number already mapped by a newer section keeps
                // its offset.
                if (text[17] == 'n' && !ObjectOffsets.ContainsKey(objectNumber))
                {
                    ObjectOffsets.Add(objectNumber, int.Parse(text[..10], CultureInfo.InvariantCulture));
                }

                position += 20;
            }
        }
    }

    /// <summary>
    /// Root, Info and Size are set only while still zero, so the newest trailer that has them wins.
    /// The method returns the Prev offset, or -1 when there is none, which ends ReadSections.
    /// </summary>
    private int ApplyTrailer(List<PdfDictionaryEntry> entries)
    {
        var root = PdfObjectParser.GetEntry(entries, "Root");
        if (root is not null && CatalogObjectNumber == 0)
        {
            CatalogObjectNumber = PdfObjectParser.GetReferenceNumber(root.Value);
        }

        var info = PdfObjectParser.GetEntry(entries, "Info");
        if (info is not null && InformationObjectNumber == 0)
        {
            InformationObjectNumber = PdfObjectParser.GetReferenceNumber(info.Value);
        }

        var size = PdfObjectParser.GetEntry(entries, "Size");
        if (size is not null && ObjectCount == 0)
        {
            ObjectCount = int.Parse(Encoding.ASCII.GetString(size.Value), CultureInfo.InvariantCulture);
        }

        var prev = PdfObjectParser.GetEntry(entries, "Prev");
        return prev is null ? -1 : int.Parse(Encoding.ASCII.GetString(prev.Value), CultureInfo.InvariantCulture);
    }
}
