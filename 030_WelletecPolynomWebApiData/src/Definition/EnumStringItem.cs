namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Элемент перечисления с типом данных стринг.
    /// </summary>
    public class EnumStringItem
    {
        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Позиция.
        /// </summary>
        public int Position { get; set; }
    }
}
