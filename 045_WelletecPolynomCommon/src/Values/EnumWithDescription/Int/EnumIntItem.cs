using System;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Common.Values.EnumWithDescription.Int
{
    /// <summary>
    /// Класс описания перечисления, как часть связи множества типа целого числа
    /// </summary>
    public class EnumIntItem : EnumWithDescriptionItem, IEnumIntItem
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="EnumIntItem"/> класса.
        /// </summary>
        /// <param name="value">Значение элемента списка</param>
        /// <param name="description">Строковое описание</param>
        public EnumIntItem(int value, string description) : base(description)
        {
            Value = value;
        }

        /// <summary>
        /// Значение элемента списка
        /// </summary>
        public int Value { get; }
    }

    /// <summary>
    /// Класс с набором свойств и методов для перечисления типа целого числа
    /// </summary>
    public static class EnumIntValueTools
    {
        /// <summary>
        /// Сравнивает значения типа целого числа на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IEnumIntValue left, IEnumIntValue right)
            => left.Item?.Value == right.Item?.Value;

        /// <summary>
        /// Сравнивает перечисления
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IEnumIntValue left, IEnumIntValue right)
        {
            var leftItem = left.Item;
            var rightItem = right.Item;
            if (leftItem != null && rightItem != null)
            {
                // A null item sorts before any item; otherwise values are compared as numbers.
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
        public static byte[] GetBytes(IEnumIntValue enumValue)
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
        public static byte[] GetBytes(int value, string description)
        {
            // The value is always 4 bytes in the machine's byte order, followed by the UTF-8
            // description if there is one.
            var valueBytes = BitConverter.GetBytes(value);
            return description != null
                ? ByteArrayHelper.SumByteArrays(valueBytes, System.Text.Encoding.UTF8.GetBytes(description))
                : valueBytes;
        }
    }
}
