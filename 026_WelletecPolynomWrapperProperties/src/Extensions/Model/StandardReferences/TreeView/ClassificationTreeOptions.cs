using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

/// <summary>
/// Настройки древовидного представления.
/// </summary>
[Flags]
public enum ClassificationTreeOptions : uint
{
    /// <summary>
    /// Без опций.
    /// </summary>
    None = 0,

    /// <summary>
    /// Только записи.
    /// </summary>
    OnlyEntries = 1,

    /// <summary>
    /// Каталог документов.
    /// </summary>
    DocumentCatalog = 2,

    /// <summary>
    /// Элементы.
    /// </summary>
    Elements = 4,

    /// <summary>
    /// Документы.
    /// </summary>
    Documents = 16,

    /// <summary>
    /// Файлы.
    /// </summary>
    Files = 32,

    /// <summary>
    /// Только каталог документов.
    /// </summary>
    OnlyDocumentCatalog = 64,

    /// <summary>
    /// Точки зрения.
    /// </summary>
    Viewpoints = 128,

    /// <summary>
    /// Каталог точек зрения.
    /// </summary>
    ViewpointCatalog = 256,

    /// <summary>
    /// По умолчанию.
    /// </summary>
    Default = Elements,

    /// <summary>
    /// Все указанные типы.
    /// </summary>
    All = DocumentCatalog | Elements | Documents | Files
}
