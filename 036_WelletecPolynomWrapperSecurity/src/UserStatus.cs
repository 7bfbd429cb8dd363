namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>
	/// Статус работника
	/// </summary>
	public enum UserStatus : uint
	{
		/// <summary>
		/// Активен
		/// </summary>
		Normal = 0,

		/// <summary>
		/// Заблокирован
		/// </summary>
		Blocked = 1,

		/// <summary>
		/// Уволен
		/// </summary>
		Dismissed = 2,
		// Members the application server's callers use.
		External = 3
	}
}
