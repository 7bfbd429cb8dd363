using System;
using System.Text;

namespace Welletec.Polynom.Common.Values.EnumValue
{
    /// <summary>
    /// Класс с набором свойств и методов для скалярного перечисления
    /// </summary>
    public static class EnumValueTools
    {
        /// <summary>
        /// Сравнивает перечисления на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IEnumValue left, IEnumValue right)
            => left.Item?.Value == right.Item?.Value;

        /// <summary>
        /// Сравнивает перечисления
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IEnumValue left, IEnumValue right)
            => string.Compare(left.Item?.Value, right.Item?.Value, StringComparison.CurrentCulture);

        /// <summary>
        /// Возвращает массив байтов, соответствующий значению скалярного перечисления
        /// </summary>
        /// <param name="enumValue">Значение для формирования массива байтов</param>
        /// <returns>Массив байтов, соответствующий значению скалярного перечисления</returns>
        public static byte[] GetBytes(IEnumValue enumValue)
            => GetBytes(enumValue.Item?.Value);

        /// <summary>
        /// Возвращает массив байтов, соответствующий значению скалярного перечисления
        /// </summary>
        /// <param name="value">Параметр для формирования массива байтов</param>
        /// <returns>Массив байтов, соответствующий значению скалярного перечисления</returns>
        public static byte[] GetBytes(string value)
            => value != null ? Encoding.UTF8.GetBytes(value) : null;
    }
}
