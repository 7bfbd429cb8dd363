#pragma warning disable 1591

using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Property owner scope item interface.</para>
    /// <para lang="ru">Интерфейс элемента области действия владельца свойств.</para>
    /// </summary>
    public interface IPropertyOwnerScopeItem : System.IEquatable<IPropertyOwnerScopeItem>
        , Common.Extensions.Model.IStoreable
    {
        /// <summary>
        /// <para lang="en">Property owner.</para>
        /// <para lang="ru">Владелец свойства.</para>
        /// </summary>
        Ownership.IPropertyOwner PropertyOwner { get; }

        /// <summary>
        /// <para lang="en">Property qualifiers.</para>
        /// <para lang="ru">Квалификаторы свойства.</para>
        /// </summary>
        Ownership.OwnerProperties.PropertyQualifiers PropertyQualifiers { get; set; }

        /// <summary>
        /// The interface redeclares GetHashCode and implements IEquatable. Implementations must
        /// keep the hash consistent with equality so items work in sets and dictionaries.
        /// </summary>
        Engine.Common.Identificable.CoreObjectIdentifier Identifier { get; }

        #region Merge
        /// <summary>
        /// Объединить квалификаторы свойства.
        /// <para lang="en">Merge property qualifiers</para>
        /// <para lang="ru">Объединить квалификаторы свойства</para>
        /// </summary>
        /// <param name="rhsPropertyOwnerScopeItem"></param>

        void MergePropertyQualifiers(IPropertyOwnerScopeItem rhsPropertyOwnerScopeItem);
        #endregion

        #region GetHashCode
        /// <summary>
        /// Получить хэш объекта.
        /// <para lang="en">Get hash code</para>
        /// <para lang="ru">Получить хэш объекта.</para>
        /// </summary>
        /// <returns>Хэш объекта.</returns>
        new int GetHashCode();
        #endregion

        /// <summary>
        /// <para lang="en">Collection of properties.</para>
        /// <para lang="ru">Коллекция свойств.</para>
        /// </summary>
        IReadOnlyList<Ownership.OwnerProperties.IProperty> Properties { get; }
    }
}
#pragma warning restore 1591
