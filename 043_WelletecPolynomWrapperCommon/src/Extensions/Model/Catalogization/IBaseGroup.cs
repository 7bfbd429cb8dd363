using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization
{
    /// <summary>
    /// Обертка и владелец данных типа <see cref="IBaseGroupData"/>
    /// </summary>
    public interface IBaseGroup : IAbleToHaveChangeableName, IAbleToHaveDescription, IBaseGroupOwner, IAbleToHaveId
    {
        /// <summary>
        /// Данные этого объекта
        /// </summary>
        IBaseGroupData Data { get; }
        /// <summary>
        /// Каталог, которому принадлежитданная группа.
        /// </summary>
        IBaseCatalog BaseCatalog { get; set; }
        /// <summary>
        /// Родительская группа
        /// </summary>
        IBaseGroup BaseParentGroup { get; }
        /// <summary>
        /// Дочерние группы первого уровня
        /// </summary>
        IModelCollection<IBaseGroup> ChildNodes { get; }
        /// <summary>
        /// Список всех групп-родителей до корневой группы
        /// </summary>
        IModelCollection<IBaseGroup> AllParentNodes { get; }
        /// <summary>
        /// Список всех дочерних групп по всей иерархии
        /// </summary>
        IModelCollection<IBaseGroup> AllChildNodes { get; }
        /// <summary>
        /// Корневая группа иерархии (классификатор, которому принадлежит объект)
        /// </summary>
        IBaseCatalog WhereRootNode { get; set; }
        /// <summary>
        /// Добавить новую дочернюю группу
        /// </summary>
        /// <param name="childNode">Дочерняя группа</param>
        void IncludeNewChildInAllChildNodesThroughoutHierarchy(IBaseGroup childNode);
        /// <summary>
        /// Исключить дочернюю группу
        /// </summary>
        /// <param name="childNode">Дочерняя группа</param>
        void ExcludeOldChildFromAllChildNodesThroughoutHierarchy(IBaseGroup childNode);
        /// <summary>
        /// Возможно ли переместить?
        /// </summary>
        /// <param name="parentNode">Новая родительская группа</param>
        bool CanMoveTo(IBaseGroup parentNode);
        /// <summary>
        /// Переместить
        /// </summary>
        bool MoveTo(IBaseGroup parentNode);
        /// <summary>
        /// Создать группу-потомка данной группы.
        /// </summary>
        /// <param name="name">Имя новой группы</param>
        /// <returns></returns>
        IBaseGroup CreateNode(string name);
        /// <summary>
        /// Создать копию <see cref="IBaseGroup"/>
        /// </summary>
        /// <param name="parentNode">Родительская группа копии</param>
        /// <param name="nameOfTheCopy">Имя копии</param>
        /// <param name="options">Опции копирования</param>
        /// <param name="checkProtectionCallback"></param>
        IBaseGroup CopyTo(IBaseGroup parentNode, string nameOfTheCopy, ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback);
        /// <summary>
        /// Создать копию <see cref="IBaseGroup"/>
        /// </summary>
        /// <param name="baseCatalog">Родительский классификатор копии</param>
        /// <param name="nameOfTheCopy">Имя копии</param>
        /// <param name="options">Опции копирования</param>
        /// <param name="checkProtectionCallback"></param>
        IBaseGroup CopyTo(IBaseCatalog baseCatalog, string nameOfTheCopy, ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback);
        /// <summary>
        /// Создать копию <see cref="IBaseGroup"/>
        /// </summary>
        /// <param name="parentNode">Родительская группа копии</param>
        /// <param name="options">Опции копирования</param>
        /// <param name="rootOfTheStructureCopy"></param>
        /// <param name="checkProtectionCallback"></param>
        IBaseGroup CopyTo(IBaseGroup parentNode, ClassificationCopyingOptions options, IBaseGroup rootOfTheStructureCopy, ICheckProtectionCallback checkProtectionCallback);
        /// <summary>
        /// Создать копию <see cref="IBaseGroup"/>
        /// </summary>
        /// <param name="baseCatalog">Родительский классификатор копии</param>
        /// <param name="options">Опции копирования</param>
        IBaseGroup CopyTo(IBaseCatalog baseCatalog, ClassificationCopyingOptions options, IBaseGroup rootOfTheStructureCopy, ICheckProtectionCallback checkProtectionCallback);
    }
}
