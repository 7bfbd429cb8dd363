#pragma warning disable 1591

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists
{
	/// <summary>
	/// Ограничивающий список.
    /// </summary>
    public interface IRestrictedList : Common.Extensions.Model.IDeleteable
        , Common.Extensions.Model.Presentation.IAbleToHaveChangeableName
        , Common.Extensions.Model.Presentation.IAbleToHaveDescription
        , Common.Extensions.Model.Codification.ICodeableApiObject
        , Common.Extensions.Model.Codification.IHavingSiblings
        , Wrapper.Security.Extensions.Model.IAwaiterOfRoleCreationEvent
        , Common.Extensions.Model.IObjectWithCalculatableRight
		, Scopes.IPropertyOwnerScope
	{
		#region RestrictedListData 1:1
		/// <summary>
		/// <para lang="ru">Данные ограничивающего списка</para>
		/// <para lang="en">Data of the restricted list</para>
		/// </summary>
		IRestrictedListData Data { get; }
		#endregion RestrictedListData 1:1
		#region IsMandatory
		/// <summary>
		/// Признак обязательности.
		/// </summary>
		bool IsMandatory { get; set; }
		#endregion IsMandatory
		#region DefaultValue
		/// <summary>
		/// Значение по умолчанию.
		/// </summary>
		bool DefaultValue { get; set; }
		#endregion DefaultValue
		#region RestrictedListRoleItems 1:m
		/// <summary>
		/// Коллекция ролей ограничивающего списка.
		/// </summary>
		Common.Extensions.Model.IModelCollection<IRestrictedListRoleItem> RestrictedListRoleItems { get; }
		#endregion
		#region Owners 0:n
		/// <summary>
		/// Добавить владельца.
		/// </summary>
		/// <param name="owner">Владелец.</param>
		void AddOwner(Catalogization.IGroupPropertyOwner owner);

		/// <summary>
		/// Удалить владельца.
		/// </summary>
		/// <param name="owner">Владелец.</param>
		void RemoveOwner(Catalogization.IGroupPropertyOwner owner);


        /// <summary>
        /// Владельцы ограничивающего списка.
        /// </summary>
        Common.Extensions.Model.IModelCollection<Catalogization.IGroupPropertyOwner> Owners { get; }
        #endregion
    }
}
#pragma warning restore 1591
