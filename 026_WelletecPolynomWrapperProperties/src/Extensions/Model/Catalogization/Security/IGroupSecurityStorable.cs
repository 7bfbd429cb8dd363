using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Система защиты для группы в каталоге мултисвойств.
    /// </summary>
    public interface IGroupSecurityStorable : IStructureSecurityStorable, IInNeedToCompleteCreate
    {
        /// <summary>
        /// Свойства.
        /// </summary>
        IGroupSecurityStorableData Data { get; }

        /// <summary>
        /// Метод вызывается после изменения права на уровне базы. После этого нужно переполучить \\
        /// Системы защиты, чтобы увидеть изменения.
        /// </summary>
        /// <param name="right">Право</param>
        void ChangedRight(IStructureRightStorable right);
    }
}
