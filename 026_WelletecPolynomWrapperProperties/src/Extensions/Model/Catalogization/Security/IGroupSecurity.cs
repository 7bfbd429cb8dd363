using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Полная система защиты для группы многообразия
    /// </summary>
    public interface IGroupSecurity : IStructureSecurity
    {
        /// <summary>
        /// Коллекция всех возможных прав для группы
        /// </summary>
        IModelCollection<IGroupRight> Rights { get; }
    }
}
