namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Элемент перечисления с типом данных интеджер.
    /// </summary>
    public class EnumIntItem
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
        public int Value { get; set; }
    }
}
