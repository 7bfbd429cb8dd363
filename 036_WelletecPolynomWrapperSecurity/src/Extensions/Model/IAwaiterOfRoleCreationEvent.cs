using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	/// <summary>
	/// Объект, ожидающий события создания новой роли в системе.
	/// </summary>
	public interface IAwaiterOfRoleCreationEvent : IModelObject
	{
		/// <summary>
		/// Объект данных об объекте, ожидающем события создания новой роли в системе. 
		/// </summary>
		IAwaiterOfRoleCreationEventData Data { get; }
		
		/// <summary>
		/// Указание, что роль была создана.
		/// </summary>
		void CreatedNewRole(IRole role);
	}
}
