using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	/// <summary>
	/// Проверщик существования доменного пользователя, создаваемого в текущей модели данных, в связанной
	/// с ней модели данных - административной.
	/// </summary>
	public interface IDomainUserExistsChecker
	{
		/// <summary>
		/// В случае несуществования переданного логина кидает <see cref="DomainUserNotExistsException"/>.
		/// </summary>
		void CheckDomainUserExists(string login);
	}
}
