using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

/// <summary>
/// Интерфейс для поведения структуры элемента.
/// </summary>
public interface IStructureItemBehavior
{
    /// <summary>
    /// Получает все родительские элементы.
    /// </summary>
    IModelCollection<IStructureItem> AllParentStructureItems { get; }
}
