namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Элемент перечисления с типом данных дабл.
    /// </summary>
    public class EnumDoubleItem
    {
        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Позиция.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        public double Value { get; set; }
    }
}
