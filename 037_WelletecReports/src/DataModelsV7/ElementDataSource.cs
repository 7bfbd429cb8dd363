namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// The pair of source functions used to list the data objects.
    /// </summary>
    internal class ElementDataSource
    {
        /// <summary>
        /// Исходный код функции, возвращающей первый объект
        /// </summary>
        public string FirstSource { get; set; } = string.Empty;

        /// <summary>
        /// Исходный код функции, возвращающей следующий объект
        /// </summary>
        public string NextSource { get; set; } = string.Empty;
    }
}
