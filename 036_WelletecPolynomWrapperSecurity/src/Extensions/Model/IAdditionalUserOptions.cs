using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	/// <summary>
	/// Дополнительные данные для параметров пользователя.
	/// </summary>
	public interface IAdditionalUserOptions : IModelObject
	{
		/// <summary>
		/// Объект, для которого созданы дополнительные данные.
		/// </summary>
		IUserOptions UserOptions { get; }
	}
}
