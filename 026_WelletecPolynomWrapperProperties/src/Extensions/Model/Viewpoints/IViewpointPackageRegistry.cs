using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints
{
    /// <summary>
    /// Пакет точек зрения.
    /// </summary>
    public interface IViewpointPackageRegistry : IModelRegistry
    {
        /// <summary>
        /// Factory that wraps data objects of this package into model objects. The registry's Get
        /// overloads that take a data object pair with it.
        /// </summary>
        IViewpointPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Ties this package to the properties model registry. It is expected to run before the
        /// Create and Get members are used, since they rely on that shared model.
        /// </summary>
        void Init(IPropertiesModelRegistry propertiesModelRegistry);

        #region Create
        /// <summary>
        /// Создать каталог точек зрения.
        /// </summary>
        /// <param name="reference">Справочник, в корне которого создается каталог.</param>
        /// <returns>Новый каталог точек зрения.</returns>
        IViewpointCatalog CreateViewpointCatalog(IReference reference);

        /// <summary>
        /// Создать каталог точек зрения.
        /// </summary>
        /// <param name="id">Идентификатор каталога.</param>
        /// <param name="reference">Справочник, в корне которого создается каталог.</param>
        /// <returns>Новый каталог точек зрения.</returns>
        IViewpointCatalog CreateViewpointCatalog(System.Guid id, IReference reference);

        /// <summary>
        /// Создать группу точек зрения.
        /// </summary>
        /// <param name="viewpointCatalog">Родительский каталог, которым будет содержаться данный тип.</param>
        /// <param name="name">Наименование группы.</param>
        /// <returns>Новая группа вида.</returns>
        IViewpointGroup CreateViewpointCatalogNode(IViewpointCatalog viewpointCatalog, string name);

        /// <summary>
        /// Создать группу точек зрения.
        /// </summary>
        /// <param name="parentNode">Родительская группа, в списке дочерних которой будет содержаться данный тип.</param>
        /// <param name="name">Наименование группы.</param>
        /// <returns>Новая группа вида.</returns>
        IViewpointGroup CreateViewpointCatalogNode(IViewpointGroup parentNode, string name);

        /// <summary>
        /// Создать группу точек зрения.
        /// </summary>
        /// <param name="id">Идентификатор группы.</param>
        /// <param name="viewpointCatalog">Родительский каталог, которым будет содержаться данный тип.</param>
        /// <param name="name">Наименование группы.</param>
        /// <returns>Новая группа вида.</returns>
        IViewpointGroup CreateViewpointCatalogNode(System.Guid id, IViewpointCatalog viewpointCatalog, string name);

        /// <summary>
        /// Создать группу точек зрения.
        /// </summary>
        /// <param name="parentNode">Родительская группа, в списке дочерних которой будет содержаться данный тип.</param>
        /// <param name="name">Наименование группы.</param>
        /// <returns>Новая группа вида.</returns>
        IViewpointGroup CreateViewpointCatalogNode(System.Guid id, IViewpointGroup parentNode, string name);

        /// <summary>
        /// Создать точку зрения.
        /// </summary>
        /// <param name="id">Идентификатор точки зрения.</param>
        /// <param name="node">Группа точки зрения.</param>
        /// <param name="name">Наименование точки зрения.</param>
        /// <returns>Новая точка зрения.</returns>
        IViewpoint CreateViewpoint(System.Guid id, IViewpointGroup node, string name);

        /// <summary>
        /// Создать точку зрения.
        /// </summary>
        /// <param name="node">Группа точки зрения.</param>
        /// <param name="name">Наименование точки зрения.</param>
        /// <returns>Новая точка зрения.</returns>
        IViewpoint CreateViewpoint(IViewpointGroup node, string name);
        #endregion

        #region Get
        /// <summary>
        /// Получить каталог точек зрения.
        /// </summary>
        /// <param name="id">Идентификатор получаемого каталога точек зрения.</param>
        /// <returns>Каталог точек зрения или NULL, если не найден.</returns>
        IViewpointCatalog GetViewpointCatalog(System.Guid id);

        /// <summary>
        /// Получить каталог точек зрения.
        /// </summary>
        /// <param name="data">Данные каталога точек зрения.</param>
        /// <returns>Каталог точек зрения или NULL, если не найден.</returns>
        IViewpointCatalog GetViewpointCatalog(IViewpointCatalogData data);

        /// <summary>
        /// Получить группу точек зрения.
        /// </summary>
        /// <param name="id">Идентификатор получаемой группы точек зрения.</param>
        /// <returns>Группа точек зрения или NULL, если не найден.</returns>
        IViewpointGroup GetViewpointCatalogNode(System.Guid id);

        /// <summary>
        /// Получить группу точек зрения.
        /// </summary>
        /// <param name="data">Данные группы точек зрения.</param>
        /// <returns>Группа точек зрения или NULL, если не найден.</returns>
        IViewpointGroup GetViewpointCatalogNode(IViewpointGroupData data);

        /// <summary>
        /// Получить точку зрения.
        /// </summary>
        /// <param name="id">Идентификатор получаемой точки зрения.</param>
        /// <returns>Точка зрения или NULL, если не найден.</returns>
        IViewpoint GetViewpoint(System.Guid id);

        /// <summary>
        /// Получить точку зрения.
        /// </summary>
        /// <param name="data">Данные точки зрения.</param>
        /// <returns>Точка зрения или NULL, если не найден.</returns>
        IViewpoint GetViewpoint(IViewpointData data);
        #endregion
    }
}
