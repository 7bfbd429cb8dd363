namespace Welletec.Reports.DataModelsV7
{
    internal class ElementBuilderData
    {
        /// <summary>
        /// Признак того, что данные для построения пустые
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(this.FirstSource) && string.IsNullOrEmpty(this.NextSource) && string.IsNullOrEmpty(this.Script);

        /// <summary>
        /// Исходный код функции, возвращающей первый объект
        /// </summary>
        public string FirstSource { get; set; } = string.Empty;

        /// <summary>
        /// Исходный код функции, возвращающей следующий объект
        /// </summary>
        public string NextSource { get; set; } = string.Empty;

        /// <summary>
        /// Исходный код строителя
        /// </summary>
        public string Script { get; set; } = string.Empty;
    }
}
