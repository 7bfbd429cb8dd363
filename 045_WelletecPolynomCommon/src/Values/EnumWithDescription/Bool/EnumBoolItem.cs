namespace Welletec.Polynom.Common.Values.EnumWithDescription.Bool
{
    /// <summary>
    /// Класс описания перечисления, как часть связи множества типа логического типа
    /// </summary>
    public class EnumBoolItem : EnumWithDescriptionItem, IEnumBoolItem
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="EnumBoolItem"/> класса.
        /// </summary>
        /// <param name="value">Значение элемента списка</param>
        /// <param name="description">Строковое описание</param>
        public EnumBoolItem(bool value, string description) : base(description)
        {
            // The value is a plain bool.
            Value = value;
        }

        /// <summary>
        /// Значение элемента списка
        /// </summary>
        public bool Value { get; }
    }
}
