using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Common.CommonExtensions
{
    /// <summary>
    /// Класс, содержащий множество чисел и операции с ним.
    /// </summary>
    public class NumberSet
    {
        /// <summary>
        /// Тип множества чисел.
        /// </summary>
        public enum NumberSetType
        {
            /// <summary>
            /// Одиночное число
            /// </summary>
            Single,

            /// <summary>
            /// Перечисленные через запятую или разделитель числа
            /// </summary>
            Enumeration,

            /// <summary>
            /// Диапазон чисел
            /// </summary>
            Range
        }

        /// <summary>
        /// Тип множества чисел.
        /// </summary>
        public NumberSetType Type { get; private set; }

        /// <summary>
        /// Одиночное число (если Type == Single).
        /// </summary>
        public int? SingleNumber { get; private set; }

        /// <summary>
        /// Список чисел (если Type == Enumeration).
        /// </summary>
        public List<int> Numbers { get; private set; }

        /// <summary>
        /// Начало диапазона (если Type == Range).
        /// </summary>
        public int? RangeStart { get; private set; }

        /// <summary>
        /// Конец диапазона (если Type == Range).
        /// </summary>
        public int? RangeEnd { get; private set; }

        // Частный конструктор для внутреннего использования
        private NumberSet()
        {
            Numbers = new List<int>();
        }

        /// <summary>
        /// Разбирает строку в множество чисел.
        /// </summary>
        /// <param name="input">Входная строка (например, "123", "111,333, 112", "1-10")</param>
        /// <param name="result">Результат парсинга</param>
        /// <returns>true - успешно распарсили, false - ошибка</returns>
        public static bool TryParse(string input, out NumberSet result)
        {
            result = null;
            if (string.IsNullOrWhiteSpace(input))
                return false;

            // Проверяем строку по маске: список чисел или диапазон.
            string rangePattern = @"^(?:(0|[1-9]\d*)(?:\s*[,;]\s*(0|[1-9]\d*))*|(0|[1-9]\d*)\s*-\s*(\d+))$";
            // Only the whole string matches, so surrounding spaces or a sign cause failure.
            var match = Regex.Match(input, rangePattern);
            if (!match.Success)
                return false;

            // Если это диапазон (группы 3 и 4 заполнены)
            if (match.Groups[3].Success && match.Groups[4].Success)
            {
                // Groups of more digits than int can hold make int.TryParse fail, so false is returned.
                if (!int.TryParse(match.Groups[3].Value, out int start) ||
                    !int.TryParse(match.Groups[4].Value, out int end))
                    return false;

                // "10-1" is rejected, and "5-5" is a range of one number.
                if (start > end)
                    return false;

                result = new NumberSet
                {
                    Type = NumberSetType.Range,
                    RangeStart = start,
                    RangeEnd = end
                };
                return true;
            }

            // Иначе - это список чисел
            string numbersPart = match.Groups[0].Value;
            var numbers = new List<int>();

            // Разбиваем по запятой с учетом возможных пробелов
            string[] parts = Regex.Split(numbersPart, @"\s*[,;]\s*|\s+");
            foreach (var part in parts)
            {
                if (string.IsNullOrWhiteSpace(part))
                    continue;

                // Values such as "99999999999" fail TryParse, so the whole input is rejected.
                if (int.TryParse(part, out int num) && num >= 0)
                    numbers.Add(num);
                else
                    return false; // Не удалось распарсить число
            }

            if (numbers.Count == 0)
                return false;

            // One number produces Single with both SingleNumber and Numbers filled; duplicates
            // such as "1,1" are kept and give Enumeration.
            result = new NumberSet
            {
                Type = numbers.Count == 1 ? NumberSetType.Single : NumberSetType.Enumeration,
                Numbers = numbers,
                SingleNumber = numbers.Count == 1 ? numbers[0] : (int?)null
            };

            return true;
        }

        /// <summary>
        /// Проверяет, входит ли число в множество.
        /// </summary>
        /// <param name="value">Проверяемое число</param>
        /// <returns>true - число входит в множество, false - не входит</returns>
        public bool Contains(int value)
        {
            switch (Type)
            {
                case NumberSetType.Single:
                    return SingleNumber == value;

                case NumberSetType.Enumeration:
                    return Numbers.Contains(value);

                case NumberSetType.Range:
                    // Comparisons with nullable values are false when the bound is null, which
                    // only happens outside Range.
                    return value >= RangeStart && value <= RangeEnd;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Возвращает строковое представление, пригодное для использования в SQL запросах.
        /// </summary>
        /// <param name="fieldName">Имя поля в SQL запросе</param>
        /// <param name="useBetween">Использовать ли BETWEEN для диапазонов (иначе >= AND <=)</param>
        /// <returns>Строка с условием для WHERE</returns>
        public string ToSqlCondition(string fieldName, bool useBetween = true)
        {
            if (string.IsNullOrWhiteSpace(fieldName))
                throw new ArgumentException("Имя поля не может быть пустым", nameof(fieldName));

            switch (Type)
            {
                case NumberSetType.Single:
                    // Numbers are written straight into the text; only the field name comes from
                    // the caller.
                    return $"{fieldName} = {SingleNumber}";

                case NumberSetType.Enumeration:
                    if (Numbers.Count == 0)
                        return string.Empty;
                    
                    string inClause = string.Join(", ", Numbers);
                    return $"{fieldName} IN ({inClause})";

                case NumberSetType.Range:
                    if (useBetween)
                        return $"{fieldName} BETWEEN {RangeStart} AND {RangeEnd}";
                    else
                        return $"{fieldName} >= {RangeStart} AND {fieldName} <= {RangeEnd}";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Возвращает все числа множества в виде перечисления.
        /// </summary>
        /// <returns>Числа множества</returns>
        public IEnumerable<int> GetAllNumbers()
        {
            switch (Type)
            {
                case NumberSetType.Single:
                    yield return SingleNumber.Value;
                    break;

                case NumberSetType.Enumeration:
                    foreach (var num in Numbers)
                        yield return num;
                    break;

                case NumberSetType.Range:
                    // Lazily yields every value, so "0-2147483647" yields about 2.1 billion items;
                    // when i reaches int.MaxValue the increment overflows.
                    for (int i = RangeStart.Value; i <= RangeEnd.Value; i++)
                        yield return i;
                    break;
            }
        }

        /// <summary>
        /// Возвращает строковое представление множества.
        /// </summary>
        public override string ToString()
        {
            switch (Type)
            {
                case NumberSetType.Single:
                    return SingleNumber.ToString();

                case NumberSetType.Enumeration:
                    return string.Join(", ", Numbers);

                case NumberSetType.Range:
                    return $"{RangeStart}-{RangeEnd}";

                default:
                    return string.Empty;
            }
        }
    }
}
