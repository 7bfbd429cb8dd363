/*
 * Converts a Unix timestamp in seconds to local time; ToLocalTime treats the Unspecified-kind
 * epoch as UTC.
 */
namespace Welletec.Polynom.Web.Api.Data.Extensions;

/// <summary>
/// Вспомогательные методы расширения
/// </summary>
public static class ToolsExtensions
{
    public static DateTime UnixTimeStampToDateTime(this ulong unixTimeStamp)
    {
        var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();

        return dateTime;
    }
}
