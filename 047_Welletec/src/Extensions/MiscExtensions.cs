using System.Reflection;
using System.Text;

namespace Welletec.Extensions
{
    /// <summary>
    /// Методы расширения для исключений.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Возвращает сообщение исключения вместе с сообщениями вложенных исключений, по одному в строке.
        /// </summary>
        public static string GetMessage(this Exception exception)
        {
            var sb = new StringBuilder();
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }

                sb.Append(current.Message);
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Методы расширения для строк.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Сравнивает строки "логически": последовательности цифр сравниваются как числа ("a2" &lt; "a10"),
        /// остальное - без учета регистра.
        /// </summary>
        public static int CompareLogical(this string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    var nx = x.Substring(si, i - si).TrimStart('0');
                    var ny = y.Substring(sj, j - sj).TrimStart('0');
                    var result = nx.Length != ny.Length ? nx.Length.CompareTo(ny.Length) : string.CompareOrdinal(nx, ny);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    var result = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.CurrentCultureIgnoreCase);
                    if (result != 0)
                    {
                        return result;
                    }

                    i++;
                    j++;
                }
            }

            return (x.Length - i).CompareTo(y.Length - j);
        }
    }

    /// <summary>
    /// Отметка времени: миллисекунды от 01.01.1970 UTC.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static double ToTimeStamp(this DateTime date)
        {
            return (date.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Возвращает местное время по отметке времени (значение, у которого вызван метод, не используется).
        /// </summary>
        public static DateTime FromTimeStamp(this DateTime date, double timeStamp)
        {
            return DateTime.UnixEpoch.AddMilliseconds(timeStamp).ToLocalTime();
        }
    }

    /// <summary>
    /// Методы расширения для перечислений.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Отображаемое имя значения из <see cref="Welletec.DisplayNameAttribute"/>, иначе имя значения.
        /// </summary>
        public static string GetDisplayName(this Enum value)
        {
            var name = value.ToString();
            var attribute = value.GetType().GetField(name)?.GetCustomAttribute<Welletec.DisplayNameAttribute>();
            var displayName = attribute?.Value;
            return string.IsNullOrEmpty(displayName) ? name : displayName;
        }
    }

    /// <summary>
    /// Методы расширения для списков.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Возвращает элемент, следующий за указанным, или значение по умолчанию.
        /// </summary>
        public static T NextOrDefault<T>(this IEnumerable<T> source, T item)
        {
            var list = source as IList<T> ?? source.ToList();
            var index = list.IndexOf(item);
            return index >= 0 && index + 1 < list.Count ? list[index + 1] : default;
        }

        /// <summary>
        /// Возвращает элемент, предшествующий указанному, или значение по умолчанию.
        /// </summary>
        public static T PreviousOrDefault<T>(this IEnumerable<T> source, T item)
        {
            var list = source as IList<T> ?? source.ToList();
            var index = list.IndexOf(item);
            return index > 0 ? list[index - 1] : default;
        }
    }
}
