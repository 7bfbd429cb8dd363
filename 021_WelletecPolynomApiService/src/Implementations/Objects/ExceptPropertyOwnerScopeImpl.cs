/*
 * Wraps an except-style property-owner scope as an API scope object, keeping the scope under its
 * own typed property next to the reference held by the base; creation is left to subclasses.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class ExceptPropertyOwnerScopeImpl : PropertyOwnerScopeImpl
{
    public IExceptPropertyOwnerScope ExceptPropertyOwnerScope { get; }

    protected ExceptPropertyOwnerScopeImpl(ObjectManager objectManager, ApiObjectMeta meta, IExceptPropertyOwnerScope exceptPropertyOwnerScope, ApiObjectIdentifier scopeIdentifier)
        : base(objectManager, meta, exceptPropertyOwnerScope, scopeIdentifier)
    {
        ExceptPropertyOwnerScope = exceptPropertyOwnerScope;
    }
}
