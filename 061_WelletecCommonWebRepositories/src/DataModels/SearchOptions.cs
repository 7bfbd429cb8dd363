using System;
using System.Collections.Generic;

namespace Welletec.Common.Web.Repositories.DataModels
{
    /// <summary>
    /// Параметры поиска.
    /// </summary>
    public record SearchOptions
    {
        /// <summary>
        /// Возвращает или задаёт текстовый фильтр для поиска по имени, логину и описанию.
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Возвращает или задаёт список идентификаторов объектов.
        /// </summary>
        public List<Guid> Ids { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SearchOptions"/>.
        /// </summary>
        public SearchOptions()
        {
            // The defaults are an empty filter and an empty, non-null id list, so callers can add
            // ids or read Filter without checking for null.
            Filter = string.Empty;
            Ids = new List<Guid>();
        }
    }
}
