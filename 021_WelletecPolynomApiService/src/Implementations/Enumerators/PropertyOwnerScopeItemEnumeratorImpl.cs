/*
 * Lists the items of a property-owner scope as API IPropertyOwnerScopeItem objects, which the base
 * class's DoMoveNext reads from one enumerator that is kept between calls. If simplify is set, the
 * scope first goes through ScopesSimplifier, and a null result gives an empty enumeration.
 * Otherwise GetScopeItems returns nested sequences, which are flattened, and each item is wrapped
 * by FullMdmFactory.Create. CanExpandBuffer returns the FastContains of whichever scope was used,
 * and true for the empty case. Reset enumerates the stored query again, and DisposeEnum drops both
 * references.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using IPropertyOwnerScopeItem = Welletec.Polynom.Api.IPropertyOwnerScopeItem;

namespace Welletec.Polynom.Api.Service.Implementations.Enumerators;

internal class PropertyOwnerScopeItemEnumeratorImpl<T> : DirectEnumeratorImpl where T : class, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner
{
    /// <summary>
    /// Holds the deferred LINQ query, so each new enumerator runs the Select again and wraps every
    /// item afresh.
    /// </summary>
    private IEnumerable<IPropertyOwnerScopeItem> _enumerable;

    private IEnumerator<IPropertyOwnerScopeItem> _enumerator;
    
    /// <summary>
    /// Set once in the constructor on each of its three paths and never changed afterwards.
    /// </summary>
    private readonly bool _canExpandBuffer;

    public PropertyOwnerScopeItemEnumeratorImpl(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope scope, bool simplify, ObjectManager objectManager) : base(objectManager, new ApiObjectIdentifier(ObjectType.ScopeItemEnumerator, objectManager.PropertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator.GetNextObjectId((int)ObjectType.ScopeItemEnumerator)))
    {
        if (simplify)
        {
            // When simplification returns null, the scope is treated as having no items and no
            // query is built.
            var simplifiedScope = ScopesSimplifier.SimplifyScope<T>(scope, objectManager.PropertiesModelRegistry);
            if (simplifiedScope == null)
            {
                _enumerable = new List<IPropertyOwnerScopeItem>();
                _enumerator = _enumerable.GetEnumerator();
                _canExpandBuffer = true;
                return;
            }
            // SelectMany turns GetScopeItems' sequence of sequences into one stream; the cast to
            // the API interface throws InvalidCastException if the factory returns an object that
            // does not implement it.
            _enumerable = simplifiedScope.GetScopeItems<T>(new ScopeTemporaryCacheInformation()).SelectMany(t => t).Select(item => (IPropertyOwnerScopeItem)objectManager.FullMdmFactory.Create(item));
            _enumerator = _enumerable.GetEnumerator();
            _canExpandBuffer = simplifiedScope.FastContains;
            return;
        }
        // Same pipeline as the simplified branch, but run on the scope as it was given.
        _enumerable = scope.GetScopeItems<T>(new ScopeTemporaryCacheInformation()).SelectMany(t => t).Select(item => (IPropertyOwnerScopeItem)objectManager.FullMdmFactory.Create(item));
        _enumerator = _enumerable.GetEnumerator();
        _canExpandBuffer = scope.FastContains;
    }

    public override bool CanExpandBuffer()
    {
        return _canExpandBuffer;
    }

    public override ApiDataCollection MoveNext()
    {
        // The same field enumerator is passed on every call, so its position carries over from one
        // batch to the next.
        return DoMoveNext(_enumerator);
    }

    public override void Reset()
    {
        // Restarts from the first item by taking a new enumerator from the stored query.
        this._enumerator = _enumerable.GetEnumerator();
    }

    public override void DisposeEnum()
    {
        this._enumerable = null;
        // The null-conditional lets DisposeEnum run a second time without throwing.
        _enumerator?.Dispose();
        _enumerator = null;
    }
}
