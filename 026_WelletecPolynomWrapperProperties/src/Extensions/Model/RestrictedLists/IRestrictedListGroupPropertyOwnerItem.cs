#pragma warning disable 1591

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists
{
	/// <summary>
	/// Элемент владельца ограничивающего списка.
	/// </summary>
	public interface IRestrictedListGroupPropertyOwnerItem : Welletec.Polynom.Common.Subscriptions.IPublisher
        , Common.Extensions.Model.IStoreable
	{
        #region RestrictedList 0:n
        /// <summary>
        /// Ограничивающий список.
        /// </summary>
        IRestrictedList RestrictedList { get; }
		#endregion
		#region GroupPropertyOwner 0:n
		/// <summary>
		/// Владелец.
		/// </summary>
		Catalogization.IGroupPropertyOwner GroupPropertyOwner { get; }
		#endregion
		#region Value
		/// <summary>
		/// Значение.
		/// </summary>
		bool Value { get; set; }
		#endregion
	}
}
#pragma warning restore 1591
