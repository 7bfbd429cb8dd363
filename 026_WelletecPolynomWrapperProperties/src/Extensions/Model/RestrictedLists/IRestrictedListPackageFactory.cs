#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists
{
	/// <summary>
	/// Фабрика объектов моделей пакета управления ограничивающими списками.
	/// </summary>
	public interface IRestrictedListPackageFactory : Common.Extensions.Model.IModelObjectsFactory
		, System.IDisposable
	{
		/// <summary>
		/// Создать ограничивающий список.
		/// </summary>
		/// <param name="data">Данные ограничивающего списка.</param>
		/// <returns><see cref="IRestrictedList"/></returns>
		IRestrictedList CreateRestrictedListData(IRestrictedListData data);

		/// <summary>
		/// Создать элемент роли ограничивающего списка.
		/// </summary>
		/// <param name="restrictedList">Ограничивающий список.</param>
		/// <param name="role">Роль.</param>
		/// <returns><see cref="IRestrictedListRoleItem"/></returns>
		IRestrictedListRoleItem CreateRestrictedListRoleItem(IRestrictedList restrictedList, Wrapper.Security.Extensions.Model.IRole role);

		/// <summary>
		/// Создать элемент владельца ограничивающего списка.
		/// </summary>
		/// <param name="groupPropertyOwner">Владелец.</param>
		/// <param name="restrictedList">Ограничивающий список.</param>
		/// <returns><see cref="IRestrictedListGroupPropertyOwnerItem"/></returns>
		IRestrictedListGroupPropertyOwnerItem CreateRestrictedListGroupPropertyOwnerItem(Catalogization.IGroupPropertyOwner groupPropertyOwner, IRestrictedList restrictedList);
    }
}
#pragma warning restore 1591
