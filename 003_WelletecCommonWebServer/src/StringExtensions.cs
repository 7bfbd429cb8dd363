/*
 * Lowercases the first character and keeps the rest; an empty string throws.
 */
namespace Welletec.Common.Web.Server;

internal static class StringExtensions
{
    public static string ToCamelCase(this string str)
    {
        return char.ToLower(str[0]) + str[1..];
    }
}
