using System;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Common.Values.EnumWithDescription.Bool
{
    /// <summary>
    /// Класс с набором свойств и методов для перечисления типа логического типа
    /// </summary>
    public static class EnumBoolValueTools
    {
        /// <summary>
        /// Сравнивает значения логического типа на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IEnumBoolValue left, IEnumBoolValue right)
            => left.Item?.Value == right.Item?.Value;

        /// <summary>
        /// Сравнивает перечисления
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IEnumBoolValue left, IEnumBoolValue right)
        {
            var leftItem = left.Item;
            var rightItem = right.Item;
            if (leftItem != null && rightItem != null)
            {
                // False sorts before true, and a null item sorts before both.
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
        public static byte[] GetBytes(IEnumBoolValue enumValue)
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
        public static byte[] GetBytes(bool value, string description)
        {
            // BitConverter writes a bool as one byte, 0 or 1.
            var valueBytes = BitConverter.GetBytes(value);
            return description != null
                ? ByteArrayHelper.SumByteArrays(valueBytes, System.Text.Encoding.UTF8.GetBytes(description))
                : valueBytes;
        }
    }
}
