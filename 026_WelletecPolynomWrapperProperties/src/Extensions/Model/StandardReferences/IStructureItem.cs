using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

/// <summary>
/// Представляет структурный элемент.
/// </summary>
public interface IStructureItem : IModelObject, IAbleToDie
{
    /// <summary>
    /// Получает данные этой модельной сущности.
    /// </summary>
    IStructureItemData Data { get; }

    /// <summary>
    /// Получает родительскую сущность.
    /// </summary>
    IStructureItem ParentStructureItem { get; }

    /// <summary>
    /// Получает дочерние элементы структуры.
    /// </summary>
    IModelCollection<IStructureItem> ChildStructureItems { get; }

    /// <summary>
    /// Получает все дочерние элементы структуры.
    /// </summary>
    IModelCollection<IStructureItem> AllChildStructureItems { get; }

    /// <summary>
    /// Получает все родительские элементы структуры.
    /// </summary>
    IModelCollection<IStructureItem> AllParentStructureItems { get; }

    /// <summary>
    /// Проверяет, является ли данный элемент структуры дочерним для указанного элемента.
    /// </summary>
    /// <param name="structureItem">Элемент структуры.</param>
    /// <returns>Признак того, что элемент является дочерним для указанного.</returns>
    bool IsSubFor(IStructureItem structureItem);
}
