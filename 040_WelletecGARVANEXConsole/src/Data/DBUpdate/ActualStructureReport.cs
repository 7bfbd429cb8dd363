namespace Welletec.GARVANEX.Console.Data.DBUpdate
{
    /// <summary>
    /// Класс для хранения сообщений об проверке структуры
    /// </summary>
    public class ActualStructureReport
    {
        /// <summary>
        /// The text fields start empty rather than null; only ReportDate can be null.
        /// </summary>
        public DateTime? ReportDate = null; // Дата отчёта
        public string ErrorCode = string.Empty;
        public string ReportMessage = string.Empty;
        public string ObjectName = string.Empty; // Table or schema
        public string ObjectType = string.Empty; // Table or schema
        public string ActualVersion = string.Empty; // Фактическая версия
        public string ReportType = string.Empty; // Тип записи в отчёте
        public string TableName = string.Empty;
        public string SQL = string.Empty;
    }
}
