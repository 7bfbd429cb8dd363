/*
 * Wraps an all-standard-references scope as an API property-owner scope object, keeping the scope
 * under its own typed property as well as handing it to the base.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class AllStandardReferencesScopeImpl : PropertyOwnerScopeImpl
{
    public IAllStandardReferencesScope AllStandardReferencesScope { get; }

    protected AllStandardReferencesScopeImpl(ObjectManager objectManager, ApiObjectMeta meta, IAllStandardReferencesScope allStandardReferencesScope, ApiObjectIdentifier scopeIdentifier)
        : base (objectManager, meta, allStandardReferencesScope, scopeIdentifier)
    {
        // The same instance given to the base, kept typed so subclasses need no cast.
        AllStandardReferencesScope = allStandardReferencesScope;
    }
}
