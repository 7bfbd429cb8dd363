using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Notifications;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>
	/// Данные параметров пользователя
	/// </summary>
	public interface IUserNotificationOptionsData : IAdditionalUserOptionsData
	{
		/// <summary>
		/// Типы уведомлений
		/// </summary>
		NotificationTypes NotificationTypes
		{
			// Notification types stored with the user's options. This interface extends
			// IAdditionalUserOptionsData, so it can be held in
			// IUserOptionsData.AdditionalUserOptions.
			get;
			set;
		}

	}
}
