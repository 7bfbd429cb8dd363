#pragma warning disable 1591
using ModelSubscriptionDispatcher = Welletec.Polynom.Common.Subscriptions.IPublisher;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists
{
	/// <summary>
	/// Элемент роли ограничивающего списка.
	/// </summary>
	public interface IRestrictedListRoleItem : ModelSubscriptionDispatcher
        , Common.Extensions.Model.IStoreable
        , IIdentificable
    {
		#region RestrictedList 0:m
		/// <summary>
		/// Ограничивающий список.
		/// </summary>
		IRestrictedList RestrictedList { get; }
		#endregion
		#region Role 0:m
		/// <summary>
		/// Роль.
		/// </summary>
		Wrapper.Security.Extensions.Model.IRole Role { get; }
		#endregion
		#region Value
		/// <summary>
		/// Значение.
		/// </summary>
		bool Value { get; set; }
		#endregion
		#region SignAllDerived
		/// <summary>
		/// Пометить все производные объекты.
		/// </summary>
		void SignAllDerived();
		#endregion
	}
}
#pragma warning restore 1591
