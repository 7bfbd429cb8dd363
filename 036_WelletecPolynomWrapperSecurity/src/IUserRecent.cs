using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>
	/// Запись о возможных недавно использованных объектах
	/// </summary>
	public interface IUserRecent : ICoreObject
	{
		/// <summary>
		/// Объект-запись о возможных недавно использованных объектов
		/// </summary>
		IAbleToBeRecentData Recent
		{
			// The recent-item record this link points to.
			get;
			set;
		}

		/// <summary>
		/// Параметры пользователя
		/// </summary>
		IUserOptionsData UserOptions
		{
			// The owning options. This should match the IUserOptionsData whose UserRecent
			// collection holds this link.
			get;
			set;
		}

	}
}
