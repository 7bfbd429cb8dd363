using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Право на группу в каталоге мулитисвойств в СЗ.
    /// </summary>
    public interface IGroupRightStorable : IStructureRightStorable, IInNeedToCompleteCreate, IAbleToHaveConflict
    {
        /// <summary>
        /// Свойства.
        /// </summary>
        IGroupRightStorableData Data { get; }
    }
}
