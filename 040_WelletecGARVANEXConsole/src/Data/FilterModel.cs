namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Модель фильтра
    /// </summary>
    public class FilterModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; } = 0;

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Содержание
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Автор
        /// </summary>
        public string Author { get; set; }
        /// <summary>
        /// Время создания
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Выделение
        /// </summary>
        public bool IsSelected { get; set; } = false;
        /// <summary>
        /// Cоздание соответствия условиям
        /// </summary>
        public bool Suit { get; set; } = true;
        /// <summary>
        /// Операционная система соответствия условиям
        /// </summary>
        public string OSConditions { get; set; }
        /// <summary>
        /// Установленные продукты соответствия условиям
        /// </summary>
        public string ProductConditions { get; set; }
        /// <summary>
        /// Конструктор
        /// </summary>
        public FilterModel(string name, string content, string oSConditions, string productConditions)
        {
            // This constructor leaves ID at 0, IsSelected false and Suit true. Author stays null
            // and CreateTime stays DateTime.MinValue until the caller sets them. The parameterless
            // constructor also leaves Name, Content, OSConditions and ProductConditions null.
            Name = name;
            Content = content;
            OSConditions = oSConditions;
            ProductConditions = productConditions;
        }
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public FilterModel()
        {
        }
    }
}
