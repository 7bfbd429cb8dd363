/*
 * Wraps a dynamic property-owner scope as an API scope object; the constructor is protected, so it
 * is created through a subclass, and it keeps the scope typed beside the base reference.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class DynamicPropertyOwnerScopeImpl : PropertyOwnerScopeImpl
{
    public IDynamicPropertyOwnerScope DynamicPropertyOwnerScope { get; }

    protected DynamicPropertyOwnerScopeImpl(ObjectManager objectManager, ApiObjectMeta meta, IDynamicPropertyOwnerScope dynamicPropertyOwnerScope, ApiObjectIdentifier scopeIdentifier) 
        : base(objectManager, meta, dynamicPropertyOwnerScope, scopeIdentifier)
    {
        DynamicPropertyOwnerScope = dynamicPropertyOwnerScope;
    }
}
