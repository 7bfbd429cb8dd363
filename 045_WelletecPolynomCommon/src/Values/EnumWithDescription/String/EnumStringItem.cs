namespace Welletec.Polynom.Common.Values.EnumWithDescription.String
{
    /// <summary>
    /// Класс описания перечисления, как часть связи множества типа строки символов
    /// </summary>
    public class EnumStringItem : EnumWithDescriptionItem, IEnumStringItem
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="EnumStringItem"/> класса.
        /// </summary>
        /// <param name="value">Значение элемента списка</param>
        /// <param name="description">Строковое описание </param>
        public EnumStringItem(string value, string description) : base(description)
        {
            // The value may be null; Equal, Compare and GetBytes below handle a null value
            // differently.
            Value = value;
        }

        /// <summary>
        /// Значение элемента списка
        /// </summary>
        public string Value { get; }
    }

    /// <summary>
    /// Класс с набором свойств и методов для перечисления типа строки символов
    /// </summary>
    public static class EnumStringValueTools
    {
        /// <summary>
        /// Сравнивает значения типа строка символов на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IEnumStringValue left, IEnumStringValue right)
            => left.Item?.Value == right.Item?.Value;

        /// <summary>
        /// Сравнивает перечисления
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IEnumStringValue left, IEnumStringValue right)
        {
            var leftItem = left.Item;
            var rightItem = right.Item;
            // A null item sorts before any item.
            if (leftItem != null && rightItem != null)
            {
                // The comparison is culture-sensitive here; a null Value sorts before any other.
                return string.Compare(left.Item.Value, right.Item.Value);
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
        public static byte[] GetBytes(IEnumStringValue enumValue)
        {
            var item = enumValue.Item;
            if (item == null)
                return null;
            // The description is included, so two items with the same value but different
            // descriptions give different bytes.
            var value = enumValue.Item.Value;
            var description = enumValue.Item.Description;
            return GetBytes(value, description);
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий значению скалярного перечисления
        /// </summary>
        /// <param name="value">Значение элемента списка</param>
        /// <param name="description">Строковое описание</param>
        /// <returns>Массив байтов, соответствующий значению скалярного перечисления</returns>
        public static byte[] GetBytes(string value, string description)
        {
            byte[] valueBytes = value != null
                ? System.Text.Encoding.UTF8.GetBytes(value)
                : null;
            byte[] descriptionBytes = description != null
                ? System.Text.Encoding.UTF8.GetBytes(description)
                : null;
            if (valueBytes != null)
            {
                if (descriptionBytes != null)
                {
                    // Value and description bytes are joined with no separator, so ("ab","c") and
                    // ("a","bc") give the same bytes.
                    return Helpers.ByteArrayHelper.SumByteArrays(valueBytes, descriptionBytes);
                }
                return valueBytes;
            }
            if (descriptionBytes != null)
            {
                return descriptionBytes;
            }
            // Null is returned only when both value and description are null.
            return null;
        }
    }
}
