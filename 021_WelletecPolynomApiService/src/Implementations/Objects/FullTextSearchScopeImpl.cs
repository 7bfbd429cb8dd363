/*
 * Wraps a full-text search scope as an API property-owner scope object, keeping the scope typed
 * alongside the base reference; the protected constructor leaves creation to subclasses.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class FullTextSearchScopeImpl : PropertyOwnerScopeImpl
{
    public IFullTextSearchScope FullTextSearchScope { get; }

    protected FullTextSearchScopeImpl(ObjectManager objectManager, ApiObjectMeta meta, IFullTextSearchScope fullTextSearchScope, ApiObjectIdentifier scopeIdentifier) 
        : base(objectManager, meta, fullTextSearchScope, scopeIdentifier)
    {
        FullTextSearchScope = fullTextSearchScope;
    }
}
