using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Право для группового представления концепта.
    /// </summary>
    public interface IGroupConceptRightStorable : IStructureConceptRightStorable, IAbleToHaveConflict, IInNeedToCompleteCreate
    { 
        /// <summary>
        /// Свойства.
        /// </summary>
        IGroupConceptRightStorableData Data { get; }

        /// <summary>
        /// Сброс уникальности столбца.
        /// </summary>
        void ResetUniqueColumnsHash();
    }
}
