using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>
	/// Роль пользователя
	/// </summary>
	public interface IUserRole : ICoreObject
    {
        /// <summary>
        /// Роль
        /// </summary>
        IRoleData Roles
        {
            // Holds a single role, despite the plural name. The object is one link between one
            // user and one role.
            get;
            set;
        }

        /// <summary>
        /// Пользователь
        /// </summary>
        IUserData Users
        {
            // Holds a single user, despite the plural name.
            get;
            set;
        }
    }
}
