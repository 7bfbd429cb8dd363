#pragma warning disable 1591

using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">PropertyValueOwners scope behavior.</para> 
    /// <para lang="ru">Поведение области применения свойства.</para>
    /// </summary>
    public interface IPropertyValueOwnersScopeBehavior
    {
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

        #region GetPropertyValueOwnersByScopeItems
        /// <summary>
        /// <para lang="en">Get items.</para>
        /// <para lang="ru">Получить элементы.</para>
        /// </summary>
        /// <general>
        /// <para lang="en">GetPropertyValueOwnersByScopeItems from IPropertyValueOwnersScopeBehavior interface.</para>
        /// <para lang="ru">Метод GetPropertyValueOwnersByScopeItems интерфейса IPropertyValueOwnersScopeBehavior.</para>
        /// </general>
        /// <typeparam name="T">Property owner type.</typeparam>
        /// <param name="scopeTemporaryCacheInformation"> ScopeTemporaryCacheInformation </param>
        IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner;
        #endregion GetPropertyValueOwnersByScopeItems

        #region GetPropertyOwnerScopeItems
        /// <summary>
        /// <para lang="en">Get scope items for property owners.</para>
        /// <para lang="ru">Получает элементы области для владельцев свойств.</para>
        /// </summary>
        /// <general>
        /// <para lang="en">GetScopeItems from IPropertyValueOwnersScopeBehavior interface.</para>
        /// <para lang="ru">Метод GetScopeItems интерфейса IPropertyValueOwnersScopeBehavior.</para>
        /// </general>
        /// <typeparam name="T">Property owner type.</typeparam>
        /// <param name="simplify"> Simplify as much as possible without going to the slots properties</param>
        /// <param name="scopeTemporaryCacheInformation"> ScopeTemporaryCacheInformation </param>
        IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner;
        #endregion GetPropertyOwnerScopeItems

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

        #region Contains
        /// <summary>
        /// <para lang="en">return true if contains</para>
        /// <para lang="ru">Возвращает true если содержит</para>
        /// </summary>
        /// <param name="propertyOwner"> Владелец свойства</param>
        /// <param name="scopeTemporaryCacheInformation"> Информация о кеше </param>
        /// <returns></returns>
        bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);
        #endregion Contains

        #region Traverse
        /// <summary>
        /// <para lang="en"> Traverse </para>
        /// <para lang="ru"> Traverse </para>
        /// </summary>
        /// <param name="level">Level</param>
        void Traverse(int level);
        #endregion Traverse

        #region GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept

        /// <summary>
        /// <para lang="en">Gets the items of the list of rows of the table property
        /// using the <see paramref="propertyOwners" /></para>
        /// <para lang="ru">Получение элементов списка строк свойства таблицы
        /// с использованием <see paramref="propertyOwners" />
        /// </para>
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="propertyOwners"></param>
        /// <returns></returns>
        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept(
            IEnumerable<IPropertyOwner> propertyOwners);

        #endregion

        #region GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly

        /// <summary>
        /// <para lang="en"> 
        /// Getting items of a list of rows in a table property
        /// using <see paramref="propertyOwners" />, which assigned table property directly
        /// </para>
        /// <para lang="ru"> 
        /// Получение элементов списка строк в свойстве таблицы
        /// для <see paramref="propertyOwners" />, которым свойство таблицы назначено непосредственно
        /// </para> 
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="propertyOwners"></param>
        /// <returns></returns>
        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly(
            IEnumerable<IPropertyOwner> propertyOwners);

        #endregion GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly

        #region GetTablePropertyRowsForPropertyOwners

        /// <summary>
        /// <para lang="en"> Getting items of a list of rows in a table property
        /// using <see paramref="propertyOwners" />. </para>
        /// <para lang="ru"> Получение элементов списка строк в свойстве таблицы
        /// для <see paramref="propertyOwners" />. </para> 
        /// </summary>
        /// <param name="propertyOwners"></param>
        /// <returns></returns>
        public IEnumerable<ITablePropertyRow> GetTablePropertyRowsForPropertyOwners(
            IList<IPropertyOwner> propertyOwners);

        #endregion GetTablePropertyRowsForPropertyOwners
    }
}
#pragma warning restore 1591
