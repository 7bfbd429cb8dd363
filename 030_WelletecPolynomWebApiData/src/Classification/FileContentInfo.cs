namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Информация о содержимом файла.
    /// </summary>
    public class FileContentInfo
    {
        /// <summary>
        /// Имя.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Тело.
        /// </summary>
        public byte[] Body { get; set; }
    }
}
