namespace Welletec.Polynom.Common.Values.EnumWithDescription.Double
{
    /// <summary>
    /// Класс описания перечисления, как часть связи множества типа числа с плавающей точкой двойной точности
    /// </summary>
    public class EnumDoubleItem : EnumWithDescriptionItem, IEnumDoubleItem
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="EnumDoubleItem"/> класса.
        /// </summary>
        /// <param name="value">Значение элемента списка</param>
        /// <param name="description">Строковое описание</param>
        public EnumDoubleItem(double value, string description) : base(description)
        {
            // The value is a double, so equality below is exact and NaN never equals itself.
            Value = value;
        }

        /// <summary>
        /// Значение элемента списка
        /// </summary>
        public double Value { get; }
    }
}
