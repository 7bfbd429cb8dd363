/*
 * Holds shared lookups: a letter-led name pattern, a check for four reserved attribute names, and
 * sorted name caches.
 */
namespace Welletec.Measurements.AUI;

using System.Collections.Generic;
using System.Text.RegularExpressions;

internal static class Globals
{
    public static readonly Regex AttributeNameRegex = new("[a-zA-Z]+([0-9]*[a-zA-Z]*)*", RegexOptions.Compiled | RegexOptions.Singleline);

    public static bool IsPredefinedAttrName(string name) =>
        name is "OKEICode" or "OKEIIntDesignation" or "LetterCode" or "IntLetterCode";
}

internal static class Caches
{
    /// <summary>
    /// Nature and unit names compare case-insensitively, so "Meter" and "meter" collapse into one
    /// entry; designations stay case-sensitive.
    /// </summary>
    public static readonly SortedSet<string> NaturesNames = new(System.StringComparer.InvariantCultureIgnoreCase);
    public static readonly SortedSet<string> UnitsDesignations = new(System.StringComparer.InvariantCulture);
    public static readonly SortedSet<string> UnitsNames = new(System.StringComparer.InvariantCultureIgnoreCase);
}
