namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Элемент перечисления с типом данных бул.
    /// </summary>
    public class EnumBoolItem
    {
        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        public bool Value { get; set; }

        /// <summary>
        /// Позиция.
        /// </summary>
        public int Position { get; set; }
    }
}
