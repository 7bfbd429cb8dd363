/*
 * Tests for a hex digit in either letter case; Char.IsDigit also admits non-ASCII decimal digits.
 */
using System;

namespace Welletec.Polynom.Common.Extensions;

public static class CharExtensions
{
    public static bool IsHexDigit(this char c)
    {
        return Char.IsDigit(c) || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
    }
}
