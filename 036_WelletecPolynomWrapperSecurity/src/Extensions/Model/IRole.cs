using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    /// <summary>
    /// Роль пользователя.
    /// </summary>
    public interface IRole : ISecurityAccessSubject, IIdentificable, IAbleToHaveChangeableName, IAbleToHaveName
    {
		/// <summary>
		/// Объект данных об объекте о возможных ролях пользователей.
		/// </summary>
		IRoleData Data { get; }

        /// <summary>
        /// Пользователи, которые связаны с текущей ролью.
        /// </summary>
        IModelCollection<IUser> Users { get; }

        /// <summary>
        /// Должности, которые связаны с текущей ролью.
        /// </summary>
        IModelCollection<IPosition> Positions { get; }

        /// <summary>
        /// Включает пользователей зависимых должностей.
        /// </summary>
        IModelCollection<IUser> AllUsers { get; }

        /// <summary>
        /// Добавляет пользователя к роли.
        /// </summary>
		void AddUser(IUser user);

        /// <summary>
        /// Удаляет пользователя из роли.
        /// </summary>
		bool RemoveUser(IUser user);
		
		/// <summary>
		/// Используется при создании объекта.
		/// </summary>
		void CompleteCreate();

		/// <summary>
		/// CA1716 is suppressed because Delete matches a keyword in another .NET language. Renaming
		/// the method would break every caller.
		/// </summary>
		[SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", Justification = "Jordan: Отменить исключение")]
		void Delete();
	}
}
