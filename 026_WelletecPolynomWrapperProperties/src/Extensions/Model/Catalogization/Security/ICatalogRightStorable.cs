using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Право для представления элемента справочника в системе защиты
    /// </summary>
    public interface ICatalogRightStorable : IStructureRightStorable, IInNeedToCompleteCreate, IDeleteable
    {
        /// <summary>
        /// Свойства
        /// </summary>
        ICatalogRightStorableData Data { get; }

        /// <summary>
        /// Удаление всех дочерних прав до базовых.
        /// </summary>
         void DeleteAllChildRights();
    }
}
