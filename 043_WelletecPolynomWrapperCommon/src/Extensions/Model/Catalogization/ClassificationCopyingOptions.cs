using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization
{
    /// <summary>
    /// Опции, задающие правила копирования каталога
    /// </summary>
    [Flags]
    public enum ClassificationCopyingOptions
    {
        /// <summary>
        /// Без опций
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Создавать связи с объектами трехмерных моделей
        /// </summary>
        Elements = 0x1,
        /// <summary>
        /// Создавать связи с объектами моделей документов и технологических процессов
        /// </summary>
        Documents = 0x2,
        /// <summary>
        /// Подгруппы родительской группы будут скопированы
        /// </summary>
        Structure = 0x4,
        /// <summary>
        /// Будут скопированы связи передаваемой или родительской группы с понятиями
        /// </summary>
        AppointedConcepts = 0x8,
        /// <summary>
        /// Документы из групп также будут скопированы
        /// </summary>
        GroupDocuments = 0x10,
        /// <summary>
        /// Будут скопированы собственные свойства передаваемой или родительской группы
        /// </summary>
        OwnProperties = 0x20,
        /// <summary>
        ///  Будет создан новый каталог документов
        /// </summary>
        DocumentCatalog = 0x40,
        /// <summary>
        /// Будет создан новый каталог видов компоновок
        /// </summary>
        ViewpointCatalog = 0x80,
        /// <summary>
        /// ClassID каталога будет указан явно
        /// </summary>
        ClassId = 0x100,
    }
}
