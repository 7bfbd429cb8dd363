using System.Globalization;

namespace Welletec.Extensions
{
    /// <summary>
    /// Методы расширения для чисел с плавающей запятой.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// Допуск сравнения по умолчанию.
        /// </summary>
        public const double Epsilon = 1e-10;

        /// <summary>
        /// Сравнивает числа с допуском <see cref="Epsilon"/>.
        /// </summary>
        public static bool AlmostEquals(this double value, double other)
        {
            return value.Equals(other) || Math.Abs(value - other) < Epsilon;
        }

        /// <summary>
        /// Сравнивает числа с точностью до указанного количества знаков после запятой.
        /// </summary>
        public static bool AlmostEquals(this double value, double other, uint digits)
        {
            return value.Equals(other) || Math.Abs(value - other) < Math.Pow(10, -(double)digits);
        }

        /// <summary>
        /// Возвращает строковое представление числа без экспоненциальной записи.
        /// </summary>
        public static string ToLongString(this double value, IFormatProvider formatProvider = null)
        {
            return value.ToString("0.###############################", formatProvider ?? CultureInfo.CurrentCulture);
        }
    }
}
