using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	/// <summary>
	/// Создатель дополнительных данных для параметров пользователя.
	/// </summary>
	public interface IAdditionalUserOptionsCreator
	{
		/// <summary>
		/// Создает дополнительные данные для параметров пользователя.
		/// </summary>
		IAdditionalUserOptions CreateAdditionalUserOptions();

		/// <summary>
		/// Возвращает дополнительные данные из коллекции.
		/// </summary>
		IAdditionalUserOptions GetAdditionalUserOptions(IModelCollection<IAdditionalUserOptions> additionalUserOptions);
	}
}
