using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization
{
    /// <summary>
    /// Обертка и владелец данных типа <see cref="IBaseCatalogData"/>
    /// </summary>
    public interface IBaseCatalog : IBaseGroupOwner, IAbleToHaveId
    {
        /// <summary>
        /// Данные этого объекта
        /// </summary>
        IBaseCatalogData Data { get; }
        /// <summary>
        /// Корневые группы данного классификатора
        /// </summary>
        IModelCollection<IBaseGroup> RootNodes { get; }
        /// <summary>
        /// Создать группу-потомка данного каталога
        /// </summary>
        /// <param name="name">Имя новой группы</param>
        /// <returns></returns>
        IBaseGroup CreateNode(string name);
    }
}
