namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using System;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="IRefCollection{T}"/>
public class RefCollection<T> : IRefCollection<T>
    where T : IIdentifiableObject
{
    /// <summary>
    /// Tracks identifiers already accepted, so duplicates are detected by ObjectIdentifier rather
    /// than by object reference.
    /// </summary>
    protected readonly HashSet<ObjectIdentifier> _exists
        = new HashSet<ObjectIdentifier>();

    /// <summary>
    /// Определяет, можно ли добавить указанный элемент в коллекцию.
    /// Выполняет проверку на дублирование. Если элемент еще не был добавлен, метод вернет
    /// true и добавит его в список ранее добавленных элементов.
    /// </summary>
    /// <param name="item">Элемент.</param>
    /// <returns>true - если объект может быть добавлен.</returns>
    protected bool CanAdd(IIdentifiableObject item)
    {
        ArgumentNullException.ThrowIfNull(item, nameof(item));

        // HashSet.Add both checks and records, so the first call for an identifier returns true
        // and every later call returns false.
        return this._exists.Add(item.Identifier);
    }

    /// <inheritdoc />
    public bool Contains(IIdentifiableObject? other)
    {
        // A null reference is reported as absent instead of throwing, unlike CanAdd.
        if (other == null)
        {
            return false;
        }

        return this.Contains(other.Identifier);
    }

    /// <inheritdoc />
    public bool Contains(ObjectIdentifier identifier)
    {
        return this._exists.Contains(identifier);
    }

    /// <inheritdoc />
    public virtual void Add(T item)
    {
    }
}
