using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>
	/// Должность пользователя
	/// </summary>
	public interface IUserPosition : ICoreObject
	{

		/// <summary>
		/// Должность
		/// </summary>
		IPositionData Positions
		{
			// Despite the plural name, this holds a single position. The object is one link
			// between one user and one position.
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
