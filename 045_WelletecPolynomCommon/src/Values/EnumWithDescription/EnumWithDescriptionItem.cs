namespace Welletec.Polynom.Common.Values.EnumWithDescription
{
    /// <summary>
    /// Базовый класс описания элемента перечисления с описанием
    /// </summary>
    public abstract class EnumWithDescriptionItem : IEnumWithDescriptionItem
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="EnumWithDescriptionItem"/> класса.
        /// </summary>
        /// <param name="description">Строковое описание </param>
        protected EnumWithDescriptionItem(string description)
        {
            // The description is stored as given and may be null.
            Description = description;
        }

        /// <summary>
        /// Описание значения перечисления
        /// </summary>
        public string Description { get; }
    }
}
