using System;
using System.Linq;

namespace Welletec.Polynom.Common.Helpers
{
    /// <summary>
    /// Вспомогательный класс для работы с адресом в БД Постгрес
    /// </summary>
    public static class LocationHelper
    {
        /// <summary>
        /// Выделить из заданного пути (локатора) схему и таблицу и вернуть их
        /// </summary>
        /// <param name="inputLocation">Локатор в формате "" или "public."</param>
        /// <param name="prefixes">Префиксы схем возможных таблиц</param>
        /// <param name="location">Полученное имя таблицы</param>
        /// <param name="prefix">Полученное имя схемы</param>
        public static bool TryParseLocation(string inputLocation, string[] prefixes, out string location, out string prefix)
        {
            // On failure location stays the input and prefix stays null.
            location = inputLocation;
            prefix = null;
            if (string.IsNullOrEmpty(inputLocation))
            {
                return false;
            }
            // The first prefix must start the input; the rest are searched, in order, for the
            // schema end.
            if (prefixes.Length == 0) return false;
            var tprefix = prefixes[0];
            if (!inputLocation.StartsWith(tprefix)) return false;
            // Пробег по префиксам
            foreach (var pTprefix in prefixes.Skip(1))
            {
                // Search starts after the first prefix; the first later prefix found wins, even if
                // another lies earlier in the string.
                var tempIndex = inputLocation.IndexOf(pTprefix, tprefix.Length, StringComparison.Ordinal);
                if (tempIndex == -1) continue;
                // The schema begins right after the first prefix; e.g. "[public].[tbl]" with
                // prefixes "[", "].[" gives schema "public" and
                // table "tbl]".
                prefix = inputLocation.Substring(tprefix.Length, tempIndex - tprefix.Length);
                var location0 = tempIndex + pTprefix.Length;
                location = inputLocation.Substring(location0, inputLocation.Length - location0);
                return true;
            }
            return false;
        }
    }
}
