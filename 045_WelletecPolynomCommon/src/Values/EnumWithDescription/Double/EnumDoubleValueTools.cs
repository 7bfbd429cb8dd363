using System;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Common.Values.EnumWithDescription.Double
{
    /// <summary>
    /// Класс с набором свойств и методов типа числа с плавающей точкой двойной точности
    /// </summary>
    public static class EnumDoubleValueTools
    {
        /// <summary>
        /// Сравнивает значения типа числа с плавающей точкой двойной точности на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IEnumDoubleValue left, IEnumDoubleValue right)
        {
            // As in the other enum tools, two null items are equal here, and two null values
            // are equal.
            if (left == null && right == null)
            {
                return true;
            }
            if (left == null || right == null)
            {
                return false;
            }
            return left.Item == null ? right.Item == null : right.Item != null && left.Item.Value == right.Item.Value;
        }

        /// <summary>
        /// Сравнивает перечисления
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IEnumDoubleValue left, IEnumDoubleValue right)
        {
            var leftItem = left.Item;
            var rightItem = right.Item;
            if (leftItem != null && rightItem != null)
            {
                // Double.CompareTo orders NaN before every other number.
                return left.Item.Value.CompareTo(right.Item.Value);
            }
            if (leftItem == null && rightItem == null)
            {
                return 0;
            }
            if (leftItem == null)
            {
                return -1;
            }
            if (rightItem == null)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий значению скалярного перечисления
        /// </summary>
        /// <param name="enumValue">Значение для формирования массива байтов</param>
        /// <returns>Массив байтов, соответствующий значению скалярного перечисления</returns>
        public static byte[] GetBytes(IEnumDoubleValue enumValue)
        {
            var item = enumValue.Item;
            if (item == null)
                return null;
            return GetBytes(item.Value, item.Description);
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий значению скалярного перечисления
        /// </summary>
        /// <param name="value">Значение элемента списка</param>
        /// <param name="description">Строковое описание</param>
        /// <returns>Массив байтов, соответствующий значению скалярного перечисления</returns>
        public static byte[] GetBytes(double value, string description)
        {
            // The value is 8 bytes in the machine's byte order, followed by the UTF-8 description.
            var valueBytes = BitConverter.GetBytes(value);
            return description != null
                ? ByteArrayHelper.SumByteArrays(valueBytes, System.Text.Encoding.UTF8.GetBytes(description))
                : valueBytes;
        }
    }
}
