/*
 * Exposes a table's columns as an API collection and reports whether a new column set differs from
 * the current one before swapping it in.
 */
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Service.Implementations.Collections;

internal class TableColumnCollectionImpl : CollectionImpl
{
    public TableColumnCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<ITableColumn> columns, ApiObjectIdentifier collectionIdentifier)
        : base(objectManager, registry, ownerImpl, columns, collectionIdentifier)
    {
        SetColumns(columns);
    }

    /// <summary>
    /// Returns true when the counts differ, or when the counts match and some current column is
    /// absent from the new set. For example, current {A,B} and new {A,C} gives {A,B} minus {A,C} =
    /// {B}, which has count 1, so the result is true.
    /// </summary>
    public bool SetColumns(IModelCollection<ITableColumn> columns)
    {
        bool added = !Equals(Implementation.Count, columns.Count);
        if (!added)
        {
            // Identifiers are compared as CoreObjectIdentifier values, so two wrappers of the same
            // core object count as equal.
            var set = new HashSet<Engine.Common.Identificable.CoreObjectIdentifier>(Implementation.Select(Engine.Common.Identificable.CoreObjectIdentifier.Create));
            set.ExceptWith(columns.Select(t => Engine.Common.Identificable.CoreObjectIdentifier.Create((Engine.Common.Interfaces.IIdentificable)t)));
            added = set.Count > 0;
        }

        // The collection is replaced whether or not a difference was found.
        SetCollection(columns);
        return added;
    }
}
