/*
 * Provides a minimal byte-level tokenizer for PDF syntax: it skips whitespace and % comments,
 * reads runs of regular characters, and finds where a value ends without building a value tree.
 * ParseDictionary collects each /Key with its raw value bytes, and ReadValue recurses through
 * nested dictionaries and arrays to find each value's end. GetEntry and GetReferenceNumbers then
 * interpret those stored bytes. Offsets are passed in and returned as byte positions, so each call
 * resumes where the previous one stopped. Structural errors throw PdfDocumentStructureException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welletec.Pdf.Outlines;

internal static class PdfObjectParser
{
    /// <summary>
    /// A comment runs to the next CR or LF, and that line break is then skipped as whitespace. The
    /// method returns data.Length when only whitespace and comments remain.
    /// </summary>
    internal static int SkipWhitespace(byte[] data, int offset)
    {
        var position = offset;

        while (position < data.Length)
        {
            if (IsWhitespace(data[position]))
            {
                position++;
                continue;
            }

            if (data[position] == '%')
            {
                while (position < data.Length && data[position] != '\r' && data[position] != '\n')
                {
                    position++;
                }

                continue;
            }

            break;
        }

        return position;
    }

    /// <summary>
    /// Reading stops at whitespace or a delimiter, so a delimiter right after the skipped
    /// whitespace yields an empty token, and callers must check for that. From offset 0 in "  12 0
    /// R" the token is "12" and the return is 4.
    /// </summary>
    internal static int ReadToken(byte[] data, int offset, out string token)
    {
        var start = SkipWhitespace(data, offset);
        var position = start;

        while (position < data.Length && IsRegular(data[position]))
        {
            position++;
        }

        token = Encoding.ASCII.GetString(data, start, position - start);
        return position;
    }

    /// <summary>
    /// Returns the offset just past the value and sets valueStart to the first byte after any
    /// whitespace. The "&lt;&lt;" check must come before the single '&lt;' case, or dictionaries
    /// would be read as hex strings.
    /// </summary>
    internal static int ReadValue(byte[] data, int offset, out int valueStart)
    {
        var start = SkipWhitespace(data, offset);
        valueStart = start;

        if (start >= data.Length)
        {
            throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
        }

        if (IsDictionaryStart(data, start))
        {
            _ = ParseDictionary(data, start, out var dictionaryEnd);
            return dictionaryEnd;
        }

        var value = data[start];
        if (value == '<')
        {
            // A hex string ends at the first '>', and the returned offset is one past it.
            return IndexOf(data, start, (byte)'>') + 1;
        }

        if (value == '(')
        {
            return ReadLiteralStringEnd(data, start);
        }

        if (value == '[')
        {
            return ReadArrayEnd(data, start);
        }

        if (value == '/')
        {
            // A name is the slash plus the regular characters that follow it.
            var position = start + 1;
            while (position < data.Length && IsRegular(data[position]))
            {
                position++;
            }

            return position;
        }

        // Any other value is a number, a keyword or a "num gen R" reference.
        return ReadNumberOrKeywordEnd(data, start);
    }

    internal static List<PdfDictionaryEntry> ParseDictionary(byte[] data, int offset, out int endOffset)
    {
        if (!IsDictionaryStart(data, offset))
        {
            throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
        }

        var entries = new List<PdfDictionaryEntry>();
        // Skips the opening "<<".
        var position = offset + 2;
        while (true)
        {
            position = SkipWhitespace(data, position);
            if (IsDictionaryEnd(data, position))
            {
                // endOffset is one past the closing ">>".
                endOffset = position + 2;
                return entries;
            }

            if (position >= data.Length || data[position] != '/')
            {
                throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
            }

            var keyEnd = ReadValue(data, position, out var keyStart);
            // The key name drops the slash; "/Root 1 0 R" gives the name "Root" and the value
            // bytes "1 0 R".
            var name = Encoding.ASCII.GetString(data, keyStart + 1, keyEnd - keyStart - 1);
            var valueEnd = ReadValue(data, keyEnd, out var valueStart);
            var value = new byte[valueEnd - valueStart];
            Array.Copy(data, valueStart, value, 0, value.Length);
            entries.Add(new PdfDictionaryEntry(name, value));
            position = valueEnd;
        }
    }

    /// <summary>
    /// Expects a "num gen obj" header before the dictionary; the first two tokens are read but not
    /// checked.
    /// </summary>
    internal static List<PdfDictionaryEntry> ParseObjectDictionary(byte[] data, int offset)
    {
        var position = ReadToken(data, offset, out _);
        position = ReadToken(data, position, out _);
        position = ReadToken(data, position, out var token);
        if (token != "obj")
        {
            throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
        }

        position = SkipWhitespace(data, position);
        return ParseDictionary(data, position, out _);
    }

    internal static PdfDictionaryEntry? GetEntry(List<PdfDictionaryEntry> entries, string name)
    {
        foreach (var entry in entries)
        {
            if (entry.Name == name)
            {
                return entry;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the object number of the first reference found, and throws when the value holds
    /// none.
    /// </summary>
    internal static int GetReferenceNumber(byte[] value)
    {
        var references = GetReferenceNumbers(value);
        if (references.Count == 0)
        {
            throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
        }

        return references[0];
    }

    /// <summary>
    /// Keeps the last two tokens; when "R" follows two integers, the earlier one, the object
    /// number, is added. An empty token means a delimiter, so one byte is skipped and the window is
    /// reset. For "[3 0 R 7 0 R]" the result is 3 and then 7.
    /// </summary>
    internal static List<int> GetReferenceNumbers(byte[] value)
    {
        var references = new List<int>();
        var position = 0;
        string? first = null;
        string? second = null;

        while (position < value.Length)
        {
            var tokenEnd = ReadToken(value, position, out var token);
            if (token.Length == 0)
            {
                position = tokenEnd + 1;
                first = null;
                second = null;
                continue;
            }

            if (token == "R" && second is not null && IsInteger(second) && IsInteger(first!))
            {
                references.Add(int.Parse(second, CultureInfo.InvariantCulture));
            }

            second = first;
            first = token;
            position = tokenEnd;
        }

        return references;
    }

    /// <summary>
    /// Only ASCII digits count, so "-1", "1.5" and the empty string are all false.
    /// </summary>
    internal static bool IsInteger(string token)
    {
        if (token.Length == 0)
        {
            return false;
        }

        foreach (var character in token)
        {
            if (character is < '0' or > '9')
            {
                return false;
            }
        }

        return true;
    }

    internal static bool IsDictionaryStart(byte[] data, int offset) =>
        offset + 1 < data.Length && data[offset] == '<' && data[offset + 1] == '<';

    internal static bool IsDictionaryEnd(byte[] data, int offset) =>
        offset + 1 < data.Length && data[offset] == '>' && data[offset + 1] == '>';

    /// <summary>
    /// PDF whitespace bytes: NUL, tab, LF, form feed, CR and space.
    /// </summary>
    private static bool IsWhitespace(byte value) => value is 0 or 9 or 10 or 12 or 13 or 32;

    private static bool IsDelimiter(byte value) => value is (byte)'(' or (byte)')' or (byte)'<' or (byte)'>'
        or (byte)'[' or (byte)']' or (byte)'{' or (byte)'}' or (byte)'/' or (byte)'%';

    private static bool IsRegular(byte value) => !IsWhitespace(value) && !IsDelimiter(value);

    /// <summary>
    /// Tracks parenthesis depth, and a backslash skips the next byte so escaped parentheses do not
    /// change the depth. Returns one past the closing ')' and throws if the data ends first.
    /// </summary>
    private static int ReadLiteralStringEnd(byte[] data, int offset)
    {
        var position = offset + 1;
        var depth = 1;

        while (position < data.Length && depth > 0)
        {
            var value = data[position];
            if (value == '\\')
            {
                position += 2;
                continue;
            }

            if (value == '(')
            {
                depth++;
            }
            else if (value == ')')
            {
                depth--;
            }

            position++;
        }

        if (depth > 0)
        {
            throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
        }

        return position;
    }

    /// <summary>
    /// Reads values until ']' and returns one past it. If ReadValue cannot advance, for example on
    /// a stray ')' that gives an empty token, the method throws instead of looping forever.
    /// </summary>
    private static int ReadArrayEnd(byte[] data, int offset)
    {
        var position = offset + 1;
        while (true)
        {
            position = SkipWhitespace(data, position);
            if (position >= data.Length)
            {
                throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
            }

            if (data[position] == ']')
            {
                return position + 1;
            }

            var valueEnd = ReadValue(data, position, out _);
            if (valueEnd == position)
            {
                throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
            }

            position = valueEnd;
        }
    }

    /// <summary>
    /// Looks ahead so that "5 0 R /Next" ends after the R, while "612 792]" ends after 612, because
    /// no "R" follows the two integers.
    /// </summary>
    private static int ReadNumberOrKeywordEnd(byte[] data, int offset)
    {
        var firstEnd = ReadToken(data, offset, out var firstNumber);
        if (!IsInteger(firstNumber))
        {
            return firstEnd;
        }

        var secondEnd = ReadToken(data, firstEnd, out var secondNumber);
        if (!IsInteger(secondNumber))
        {
            return firstEnd;
        }

        var thirdEnd = ReadToken(data, secondEnd, out var marker);
        return marker == "R" ? thirdEnd : firstEnd;
    }

    /// <summary>
    /// Throws when the byte does not occur from the offset onward, such as an unterminated hex
    /// string.
    /// </summary>
    private static int IndexOf(byte[] data, int offset, byte value)
    {
        for (var position = offset; position < data.Length; position++)
        {
            if (data[position] == value)
            {
                return position;
            }
        }

        throw new PdfDocumentStructureException(Resources.CrossReferencesAreNotSupported);
    }
}
