#pragma warning disable 1591
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists
{
	/// <summary>
	/// Реестр объектов моделей пакета управления ограничивающими списками.
	/// </summary>
	public interface IRestrictedListPackageRegistry : Common.Extensions.Model.IModelRegistry
    {
        /// <summary>
        /// Фабрика создания.
        /// </summary>
        IRestrictedListPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Все ограничивающие списки.
        /// </summary>
        Common.Extensions.Model.IModelCollection<IRestrictedList> AllRestrictedLists { get; }

		/// <summary>
		/// Создать ограничивающий список.
		/// </summary>
		/// <param name="name">Наименование.</param>
		/// <param name="code">Код.</param>
		/// <returns><see cref="IRestrictedList"/></returns>
		IRestrictedList CreateRestrictedList(string name, string code);

		/// <summary>
		/// Получить ограничивающий список.
		/// </summary>
        /// <param name ="id">Object identifier.</param>
        /// <returns><see cref="IRestrictedList"/></returns>
        IRestrictedList GetRestrictedList(CoreObjectIdentifier id);

        /// <summary>
        /// <para lang="en">Get restricted list by code</para>
        /// <para lang="ru">Получить ограничивающий список по коду</para>
        /// </summary>
        /// <param name="code"></param>
        /// <returns><see cref="IRestrictedList"/></returns>
        IRestrictedList GetRestrictedListByCode(string code);

		/// <summary>
		/// Получить количество элементов ограничивающего списка.
		/// </summary>
		/// <param name="restrictedList">Ограничивающий список.</param>
		/// <returns>Количество элементов ограничивающего списка.</returns>
		int GetCount(IRestrictedList restrictedList);

        /// <summary>
        /// <para lang="en">Get query for getting group property owners in restricted list</para>
        /// <para lang="ru">Получить запрос для получения владельцев групп свойств в ограничивающем списке</para>
        /// </summary>
        /// <param name="restrictedList"></param>
        /// <returns></returns>
        ISearchQuery GetGroupPropertyOwnersInRestrictedListQuery(IRestrictedList restrictedList);
    }
}
#pragma warning restore 1591
