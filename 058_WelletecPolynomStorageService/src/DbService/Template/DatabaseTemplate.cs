namespace Welletec.Polynom.StorageService.DbService.Template
{
    /// <summary>
    /// Describes a zipped database backup that can be used to create a new database; Path points to
    /// the archive itself.
    /// </summary>
    public class DatabaseTemplate
    {
        /// <summary>
        /// Имя шаблона
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Описание шаблона
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Имя извлекаемой бд
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// Путь к шаблону
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Размер шаблона
        /// </summary>
        public int Size { get; set; }
    }
}
