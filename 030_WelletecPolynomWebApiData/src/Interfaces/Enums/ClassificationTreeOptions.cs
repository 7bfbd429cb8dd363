using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для клиентского дерева в режиме классификации.
    /// </summary>
    [Flags]
    public enum ClassificationTreeOptions
    {
        /// <summary>
        /// Flag values are powers of two so they combine with |; 4 is not used.
        /// </summary>
        None = 0,
        /// <summary>
        /// Показывать только папки сущностей, без отображения каталога элементов(!)
        /// </summary>
        ShowOnlyEntries = 1,
        /// <summary>
        /// Показывать каталог элементов.
        /// </summary>
        ShowElements = 2,
        /// <summary>
        /// Показывать каталог документов.
        /// </summary>
        ShowDocumentCatalog = 8,
        /// <summary>
        /// Показывать группы и документы - совмешает в себе опции <see cref="ShowDocumentCatalog"/>,<see cref="ShowDocuments"/>.
        /// </summary>
        ShowOnlyDocumentCatalog = 64,
        /// <summary>
        /// Показывать файлы из репозитория - заглушка, пока не работаем из дерева.
        /// </summary>
        ShowFiles = 32,
        /// <summary>
        /// Показывать документы - опция действует только для группы документов с опциями ShowDocumentCatalog, ShowViewpoints.
        /// </summary>
        ShowDocuments = 16,
        /// <summary>
        /// Показывать каталог видов.
        /// </summary>
        ShowViewpointCatalog = 128,
        /// <summary>
        /// Показывать виды - опция действует только для группы видов с опциями ShowViewpointCatalog.
        /// </summary>
        ShowViewpoints = 256,
        /// <summary>
        /// Параметры по умолчанию.
        /// </summary>
        Default = ShowElements | ShowDocumentCatalog | ShowViewpointCatalog,
    }
}
