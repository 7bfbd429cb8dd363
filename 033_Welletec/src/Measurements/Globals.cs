/*
 * Holds the regular expression that attribute names are checked against before use.
 */
using System.Text.RegularExpressions;

namespace Welletec.Measurements
{
    internal static class Globals
    {
        public static readonly Regex AttributeNameRegex = new Regex("[a-zA-Z]+([0-9]*[a-zA-Z]*)*", RegexOptions.Compiled | RegexOptions.Singleline);
    }
}
