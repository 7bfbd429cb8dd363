using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    /// <summary>
    /// Объект, управляющий правами доступа.
    /// </summary>
	public interface ISecurityAccessSubject : IAccessControlSubject, ISecurityElement, IAbleToHaveId
    {
        /// <summary>
        /// Объект данных об объекте, управляющем правами доступа.
        /// </summary>
        ISecurityAccessSubjectData Data { get; }
    }
}
