/*
 * Bridges the object manager to the full-text index: a search turns text into matching identifiers
 * and wraps them as a property-owner scope over the manager's properties model registry.
 */
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class FullTextSearchEngineImpl
{
    public FullTextSearchEngineImpl(ObjectManager objectManager, Wrapper.Properties.Extensions.Model.FullText.FullTextManager fullTextManager)
    {
        PropertiesModelRegistry = objectManager.PropertiesModelRegistry;
        FullTextManager = fullTextManager;
    }
    
    public Wrapper.Properties.Extensions.Model.IPropertiesModelRegistry PropertiesModelRegistry { get; }

    public Wrapper.Properties.Extensions.Model.FullText.FullTextManager FullTextManager { get; }


    /// <summary>
    /// The null-conditional makes a missing manager read as not initialized instead of throwing.
    /// </summary>
    public bool Initialized => FullTextManager?.Initialized == true;
    
    public Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope GetFullTextSearchScope(string searchText)
    {
        // Search results feed the scope directly; nothing here filters or orders them.
        var guids = FullTextManager.Search(searchText);
        return new Wrapper.Properties.Extensions.Model.FullText.FullTextSearchScope(PropertiesModelRegistry, guids);
    }
}
