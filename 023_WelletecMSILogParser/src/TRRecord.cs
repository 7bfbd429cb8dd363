namespace Welletec.MSILogParser
{
    /// <summary>
    /// Запись о коде ошибки из файла конфигурации
    /// </summary>
    [Serializable]
    public class TRRecord
    {
        /// <summary>
        /// Код ошибки
        /// </summary>
        public string code { get; set; } = string.Empty;

        /// <summary>
        /// Описание ошибки
        /// </summary>
        public string descr { get; set; } = string.Empty;

        /// <summary>
        /// Комментарий
        /// </summary>
        public string comment { get; set; } = string.Empty;

        /// <summary>
        /// Конструктор
        /// </summary>
        public TRRecord()
        {
        }
    }
}
