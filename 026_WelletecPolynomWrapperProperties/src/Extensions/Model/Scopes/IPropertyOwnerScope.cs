#pragma warning disable 1591

using System.Collections.Generic;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using CoreObjectIdentifier = Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier;
using IStoreable = Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Property owner scope interface.</para>
    /// <para lang="ru">Интерфейс области действия владельца свойств.</para>
    /// </summary>
    public interface IPropertyOwnerScope : IStoreable
    {
        /// <summary>
        /// <para lang="en">Whether the scope is ordered.</para>
        /// <para lang="ru">Определяет, упорядочен или нет scope.</para>
        /// </summary>
        bool IsOrdered { get; }

        #region HasExtraData
        /// <summary>
        /// <para lang="en"> Return true if this scope have data not only about property owner(for example, about properties).</para> 
        /// <para lang="ru"> Возвращает true если область содержит данные не только о владельцах свойств объектов(например, о свойствах).</para> 
        /// </summary>
        bool HasExtraData { get; }
        #endregion HasExtraData

        /// <summary>
        /// <para lang="en"> Return true if fast contains according to scope type.</para>
        /// <para lang="ru"> Возвращает true, если тип области действия допускает быструю проверку вхождения.</para>
        /// </summary>
        bool FastContains { get; }

        #region GetCount

        /// <summary>
        /// <para lang="en">Get item count.</para>
        /// <para lang="ru">Получить количество элементов области действия.</para>
        /// </summary>
        /// <general>
        /// <para lang="en">GetCount from IPropertyOwnerScope interface.</para>
        /// <para lang="ru">Метод GetCount интерфейса IPropertyOwnerScope.</para>
        /// </general>
        /// <typeparam name="TPropertyOwner">Property owner type.</typeparam>
        /// <param name="scopeTemporaryCacheInformation"> Temporary cache for search operations. </param>
        int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where TPropertyOwner : IPropertyOwner;
        #endregion GetCount

        #region Set operations

        #region Intersect
        /// <summary>
        /// <para lang="en">Return scope with intersect of this scope and input scope.</para>
        /// <para lang="ru">Вернуть область действия с пересечением этой области и входной области.</para>
        /// </summary>
        /// <param name="inputScope"></param>
        /// <returns></returns>
        IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope);
        #endregion Intersect

        #region Except
        /// <summary>
        /// <para lang="en">Return scope which represents this scope minus another scope.</para>
        /// <para lang="ru">Вернуть область действия с разницей этой области и области действия поступившей на вход.</para>
        /// </summary>
        /// <param name="inputScope"></param>
        /// <returns></returns>
        IPropertyOwnerScope Except(IPropertyOwnerScope inputScope);
        #endregion Except

        #region Union
        /// <summary>
        /// <para lang="en">Return scope with union of this scope and input scope.</para>
        /// <para lang="ru">Вернуть область действия с объединением этой области и областью поступившей на вход.</para>
        /// </summary>
        /// <param name="inputScope"></param>
        /// <returns></returns>
        IPropertyOwnerScope Union(IPropertyOwnerScope inputScope);
        #endregion Union
        #endregion Set operations

        #region LinkedWith
        /// <summary>
        /// <para lang="en"> Return scope which represents </para>
        /// <para lang="ru"> Вернуть область действия представляющую  </para>
        /// </summary>
        /// <param name="inputScope"> Scope </param>
        /// <param name="options"> Options </param>
        /// <returns></returns>
        IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options);
        #endregion LinkedWith

        #region GetScopeContracts
        /// <summary>
        /// <para lang="en">Get contracts for this scope.</para>
        /// <para lang="ru">Получить контракты для этой области действия.</para>
        /// </summary>
        /// <returns></returns>
        IList<IContract> GetScopeContracts();
        #endregion GetScopeContracts

        #region GetScopeItems
        /// <summary>
        /// <para lang="en">Get scope items for property owners.</para>
        /// <para lang="ru">Получает элементы области для владельцев свойств.</para>
        /// </summary>
        /// <general>
        /// <para lang="en">GetScopeItems from IPropertyOwnerScope interface.</para>
        /// <para lang="ru">Метод GetScopeItems интерфейса IPropertyOwnerScope.</para>
        /// </general>
        /// <typeparam name="T">Property owner type.</typeparam>
        /// <param name="scopeTemporaryCacheInformation"> ScopeTemporaryCacheInformation </param>
        IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner;
        #endregion GetScopeItems

        #region GetEnumerable
        /// <summary>
        /// Получить перечислитель
        /// <para lang="en">Get</para>
        /// <para lang="ru">Возвращает перечислитель</para> 
        /// </summary>
        /// <typeparam name="T"> Тип владельца свойства</typeparam>
        /// <param name="scopeTemporaryCacheInformation"> Информация о кеше </param>
        /// <returns>IEnumerable&lt;T&gt;</returns>
        IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner;
        #endregion GetEnumerable

        #region GetEnumerable
        /// <summary>
        /// Получить перечислитель
        /// <para lang="en">Get</para>
        /// <para lang="ru">Возвращает перечислитель</para> 
        /// </summary>
        /// <typeparam name="T"> Тип владельца свойства</typeparam>
        /// <returns>IEnumerable&lt;T&gt;</returns>
        IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner;
        #endregion GetEnumerable

        #region GetPropertyOwnerScopeItems
        /// <summary>
        /// <para lang="en">Get scope items for property owners.</para>
        /// <para lang="ru">Получает элементы области для владельцев свойств.</para>
        /// </summary>
        /// <general>
        /// <para lang="en">GetScopeItems from IPropertyOwnerScope interface.</para>
        /// <para lang="ru">Метод GetScopeItems интерфейса IPropertyOwnerScope.</para>
        /// </general>
        /// <typeparam name="T">Property owner type.</typeparam>
        /// <param name="simplify"> Simplify as much as possible without going to the slots properties</param>
        /// <param name="scopeTemporaryCacheInformation"> ScopeTemporaryCacheInformation </param>
        IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner;

        /// <summary>
        /// <para lang="en">Get scope items for property owners.</para>
        /// <para lang="ru">Получает элементы области для владельцев свойств.</para>
        /// </summary>
        /// <general>
        /// <para lang="en">GetScopeItems from IPropertyOwnerScope interface.</para>
        /// <para lang="ru">Метод GetScopeItems интерфейса IPropertyOwnerScope.</para>
        /// </general>
        /// <typeparam name="T">Property owner type.</typeparam>
        /// <param name="simplify"> Simplify as much as possible without going to the slots properties</param>
        IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner;
        #endregion GetPropertyOwnerScopeItems

        #region GetPropertyValueOwnersByScopeItems
        /// <summary>
        /// <para lang="en">Get items.</para>
        /// <para lang="ru">Получить элементы.</para>
        /// </summary>
        /// <general>
        /// <para lang="en">GetPropertyValueOwnersByScopeItems from IPropertyOwnerScope interface.</para>
        /// <para lang="ru">Метод GetPropertyValueOwnersByScopeItems интерфейса IPropertyOwnerScope.</para>
        /// </general>
        /// <typeparam name="T">Property owner type.</typeparam>
        /// <param name="scopeTemporaryCacheInformation"> ScopeTemporaryCacheInformation </param>
        IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner;
        #endregion GetPropertyValueOwnersByScopeItems

        #region GetOwnerIdentifiers
        /// <summary>
        /// <para lang="en">Get property owner identifiers.</para>
        /// <para lang="ru">Получить идентификаторы владельцев свойств.</para>
        /// </summary>
        /// <typeparam name="T">Тип владельца свойства.</typeparam>
        /// <param name="cache">cache.</param>
        /// <param name="scopeTemporaryCacheInformation"> Информация о кеше </param>
        /// <returns>Идентификаторы владельцев свойств.</returns>
        IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner;
        #endregion GetOwnerIdentifiers

        #region Contains
        /// <summary>
        /// <para lang="en">return true if contains</para>
        /// <para lang="ru">Возвращает true если содержит</para>
        /// </summary>
        /// <param name="scopeItems"> Коллекция элементов области </param>
        /// <param name="scopeTemporaryCacheInformation"> Информация о кеше </param>
        /// <returns></returns>
        IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);

        /// <summary>
        /// <para lang="en"> Is property owner in scope? </para>
        /// <para lang="ru"> Владелец свойства в области действия? </para>
        /// </summary>
        bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);

        /// <summary>
        /// <para lang="en"> Is property owner in scope? </para>
        /// <para lang="ru"> Владелец свойства в области действия? </para>
        /// </summary>
        bool Contains(IPropertyOwner propertyOwner);

        #endregion Contains

        /// <summary>
        /// <para lang="en">Traverses scope.</para>
        /// <para lang="ru">Обходит область действия.</para>
        /// </summary>
        /// <param name="level">Индентация.</param>
        void Traverse(int level);
    }
}
#pragma warning restore 1591
