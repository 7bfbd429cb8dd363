/*
 * Joins two URL parts with exactly one slash between them.
 */
using System.Text;

namespace Welletec.Common.Web.Client;

/// <summary>
/// Р’СЃРїРѕРјРѕРіР°С‚РµР»СЊРЅС‹Рµ РјРµС‚РѕРґС‹ РґР»СЏ СЂР°Р±РѕС‚С‹ СЃ API РєР»РёРµРЅС‚Р°РјРё
/// </summary>
internal static class UrlHelpers
{
    public static string Concat(string first, string second)
    {
        var stringBuilder = new StringBuilder();

        // Only the join side is trimmed: Concat("api/", "/auth") gives "api/auth", and slashes at
        // the outer ends are kept.
        stringBuilder.Append(first.TrimEnd('/'))
                     .Append('/')
                     .Append(second.TrimStart('/'));

        return stringBuilder.ToString();
    }
}
