namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Вид сортировки
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// Сортировка не задана
        /// </summary>
        None,
        /// <summary>
        /// По возрастанию
        /// </summary>
        Asc,
        /// <summary>
        /// По убыванию
        /// </summary>
        Desc
    }
}
