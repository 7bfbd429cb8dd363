using System.Collections.Generic;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Изменения страницы
    /// </summary>
    public class Changes
    {
        #region Конструктор

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public Changes()
        {
            // All three lists are created empty and have no setter, so they are never null and are
            // filled in place.
            ChangedPages = new List<string>();
            AddedPages = new List<string>();
            DeletedPages = new List<string>();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Идентификаторы страниц в комплекте, которые были изменены.
        /// </summary>
        public List<string> ChangedPages { get; }

        /// <summary>
        /// Идентификаторы страниц, которые были добавлены к документу в комплекте.
        /// </summary>
        public List<string> AddedPages { get; }

        /// <summary>
        /// Идентификаторы удалённых страниц документа в комплекте.
        /// </summary>
        public List<string> DeletedPages { get; }

        #endregion
    }
}
