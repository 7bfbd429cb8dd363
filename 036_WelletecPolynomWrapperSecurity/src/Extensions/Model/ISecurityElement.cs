using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    /// <summary>
    /// Элемент системы безопасности, управляющий доступом.
    /// </summary>
    public interface ISecurityElement : ICodeableApiObject, IHavingSiblings, IAbleToHaveDescription, IAbleToHaveExternalId
    {
        /// <summary>
        /// Объект данных об элементе системы безопасности.
        /// </summary>
        ISecurityElementData Data { get; }

		/// <summary>
		/// Элемент данных, позволяющий получать доступ к правам пользователей и ролей.
		/// </summary>
		ISecurityManager SecurityManager { get; }
    }
}
