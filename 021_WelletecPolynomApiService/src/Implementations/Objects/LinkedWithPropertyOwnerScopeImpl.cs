/*
 * Wraps a linked-with property-owner scope as an API scope object, keeping the scope under its own
 * typed property next to the reference held by the base; the protected constructor leaves creation
 * to subclasses.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class LinkedWithPropertyOwnerScopeImpl : PropertyOwnerScopeImpl
{
    public ILinkedWithPropertyOwnerScope LinkedWithPropertyOwnerScope { get; }

    protected LinkedWithPropertyOwnerScopeImpl(ObjectManager objectManager, ApiObjectMeta meta, ILinkedWithPropertyOwnerScope linkedWithPropertyOwnerScope,
        ApiObjectIdentifier scopeIdentifier)
        : base(objectManager, meta, linkedWithPropertyOwnerScope, scopeIdentifier)
    {
        LinkedWithPropertyOwnerScope = linkedWithPropertyOwnerScope;
    }
}
