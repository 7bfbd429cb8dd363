/*
 * Wraps an intersecting property-owner scope as an API scope object, keeping the scope under its
 * own typed property next to the base reference; the protected constructor leaves creation to
 * subclasses.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class IntersectPropertyOwnerScopeImpl : PropertyOwnerScopeImpl
{
    public IIntersectPropertyOwnerScope IntersectPropertyOwnerScope { get; }

    protected IntersectPropertyOwnerScopeImpl(ObjectManager objectManager, ApiObjectMeta meta, IIntersectPropertyOwnerScope intersectPropertyOwnerScope,
        ApiObjectIdentifier scopeIdentifier)
        : base(objectManager, meta, intersectPropertyOwnerScope, scopeIdentifier)
    {
        IntersectPropertyOwnerScope = intersectPropertyOwnerScope;
    }
}
