/*
 * Builds page elements for a given Page in four ways: fresh from an element type, as a copy of an
 * existing element, through reflection on a non-public constructor that takes a Page, or from a
 * stored data model. Every method throws ArgumentNullException for a null page. The two enum-based
 * switches and the data-model switch throw ArgumentOutOfRangeException for a case they do not map.
 * Copying goes through the source's data model and gives it a new Id. For rectangles and tables it
 * also registers image files with the target document's files manager, so file ids point into the
 * copy's own document.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Welletec.Reports
{
    /// <summary>
    /// Фабрика элементов страниц
    /// </summary>
    static class PageElementFactory
    {
        /// <summary>
        /// Создает элемент страницы
        /// </summary>
        /// <param name="type">Тип элемента страницы</param>
        /// <param name="page">Страница</param>
        /// <returns>Элемент страницы</returns>
        public static PageElement Create(PageElementType type, Page page)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            switch (type)
            {
                case PageElementType.Line:
                    return new Line(page);
                case PageElementType.Rectangle:
                    return new Rectangle(page);
                case PageElementType.Table:
                    return new Table(page);
                case PageElementType.OutputArea:
                    return new OutputArea(page);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Создает копию переданного элемента
        /// </summary>
        /// <param name="source">Элемент источник копии</param>
        /// <param name="page">Страница, на которой будет размещена копия</param>
        /// <returns>Копия элемента источника</returns>
        public static PageElement CreateCopy(PageElement source, Page page)
        {
            // Looks up the file path by FileId in the source element's document, adds that path to
            // the target page's document and overwrites FileId with the id it returns. Images with
            // a null or empty FileName are left unchanged. It captures source and page, so it is
            // only called after both null checks below.
            void CreateImageFileCopy(DataModels.Image image)
            {
                if (string.IsNullOrEmpty(image.FileName)) return;

                var path = source.Page.Document.FilesManager.GetFilePath(image.FileId);
                image.FileId = page.Document.FilesManager.Add(path);
            }

            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            var data = source.ToDataModel();
            // The copy gets its own Id instead of keeping the source's.
            data.Id = Guid.NewGuid();
            switch (data)
            {
                // Lines and output areas are rebuilt without registering any files.
                case DataModels.Line line:
                    return new Line(line, page);
                case DataModels.Rectangle rectangle:
                    CreateImageFileCopy(rectangle.Image);
                    return new Rectangle(rectangle, page);
                case DataModels.Table table:
                    // Cells is a nested sequence, so SelectMany flattens it to reach every cell's
                    // image in every row before the Table is built.
                    foreach (var cell in table.Cells.SelectMany(item => item))
                    {
                        CreateImageFileCopy(cell.Image);
                    }
                    return new Table(table, page);
                case DataModels.OutputArea outputArea:
                    return new OutputArea(outputArea, page);
                default:
                    throw new ArgumentOutOfRangeException(nameof(source), source, null);
            }
        }

        /// <summary>
        /// Создает элемент страницы
        /// </summary>
        /// <typeparam name="T">Тип элемента страницы</typeparam>
        /// <param name="page">Страница</param>
        /// <returns>Элемент страницы</returns>
        public static T Create<T>(Page page) where T : PageElement
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            // With only Instance and NonPublic flags, a public constructor does not match. A type
            // whose sole Page constructor is public therefore ends in InvalidOperationException.
            ConstructorInfo constructor = typeof(T).GetConstructor(
                BindingFlags.Instance | BindingFlags.NonPublic,
                null,
                new[] { typeof(Page) },
                null);

            if (constructor == null)
            {
                throw new InvalidOperationException();
            }

            return (T)constructor.Invoke(new object[] { page });
        }

        /// <summary>
        /// Загружает элемент на страницу
        /// </summary>
        /// <param name="data">Элемент страницы в формате данных</param>
        /// <param name="page">Страница</param>
        /// <returns>Элемент страницы</returns>
        public static PageElement Load(DataModels.PageElement data, Page page)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }

            // The switch reads data.Type rather than the runtime class. If they disagree, the as
            // cast yields null and that null is passed to the element constructor.
            switch (data.Type)
            {
                case PageElementType.Line:
                    return new Line(data as DataModels.Line, page);
                case PageElementType.Rectangle:
                    return new Rectangle(data as DataModels.Rectangle, page);
                case PageElementType.Table:
                    return new Table(data as DataModels.Table, page);
                case PageElementType.OutputArea:
                    return new OutputArea(data as DataModels.OutputArea, page);
                default:
                    throw new ArgumentOutOfRangeException(nameof(Type), data.Type, null);
            }
        }
    }
}
