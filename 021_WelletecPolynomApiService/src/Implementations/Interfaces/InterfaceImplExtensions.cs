/*
 * Builds collection wrappers over the model collections of API objects. Each extension method
 * casts its receiver to ObjectImpl to reach the ObjectManager. It then passes that manager, the
 * manager's PropertiesModelRegistry, the receiver itself as owner, one model collection and the
 * caller's collection id, unchanged, to a new wrapper. A receiver that is not an ObjectImpl makes
 * the cast throw InvalidCastException, and a null receiver fails with NullReferenceException.
 * Every call creates a new wrapper object.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using IDocumentOwner = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentOwner;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;


internal static class InterfaceImplExtensions
{
    /// <summary>
    /// Wraps the LinkDefinitionEnds of the link scope's model, with the scope itself as the owning
    /// object.
    /// </summary>
    public static LinkDefinitionEndCollectionImpl GetLinkScopeLinkDefinitionEndCollectionImpl(this ILinkScopeImpl linkScopeImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)linkScopeImpl).ObjectManager;
        return new LinkDefinitionEndCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, linkScopeImpl, linkScopeImpl.ModelLinkScope.LinkDefinitionEnds, collectionId);
    }

    /// <summary>
    /// The three builders that return AppointedConceptCollectionImpl differ only in their source
    /// collection, and this one wraps AppointedConcepts.
    /// </summary>
    public static AppointedConceptCollectionImpl GetConceptAppointerAppointedConceptCollectionImpl(this IConceptAppointerImpl conceptAppointerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)conceptAppointerImpl).ObjectManager;
        return new AppointedConceptCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, conceptAppointerImpl, conceptAppointerImpl.ModelConceptAppointer.AppointedConcepts,
            collectionId);
    }

    /// <summary>
    /// Uses the same wrapper type as the method above, but over AllAppointedConcepts.
    /// </summary>
    public static AppointedConceptCollectionImpl GetConceptAppointerAllAppointedConceptCollectionImpl(this IConceptAppointerImpl conceptAppointerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)conceptAppointerImpl).ObjectManager;
        return new AppointedConceptCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, conceptAppointerImpl, conceptAppointerImpl.ModelConceptAppointer.AllAppointedConcepts,
            collectionId);
    }

    /// <summary>
    /// Uses the same wrapper type again, this time over EffectiveAppointedConcepts.
    /// </summary>
    public static AppointedConceptCollectionImpl GetConceptAppointerEffectiveAppointedConceptCollectionImpl(this IConceptAppointerImpl conceptAppointerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)conceptAppointerImpl).ObjectManager;
        return new AppointedConceptCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, conceptAppointerImpl, conceptAppointerImpl.ModelConceptAppointer.EffectiveAppointedConcepts,
            collectionId);
    }

    /// <summary>
    /// Wraps the appointer's Concepts in a ConceptCollectionImpl, the same wrapper type used below
    /// for the property owner's concept lists.
    /// </summary>
    public static ConceptCollectionImpl GetConceptAppointerConceptCollectionImpl(this IConceptAppointerImpl conceptAppointerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)conceptAppointerImpl).ObjectManager;
        return new ConceptCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, conceptAppointerImpl, conceptAppointerImpl.ModelConceptAppointer.Concepts, collectionId);
    }

    /// <summary>
    /// Wraps SubAppointers in a ConceptAppointerCollectionImpl, with the appointer itself as owner.
    /// </summary>
    public static ConceptAppointerCollectionImpl GetConceptAppointerSubAppointerCollectionImpl(this IConceptAppointerImpl conceptAppointerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)conceptAppointerImpl).ObjectManager;
        return new ConceptAppointerCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, conceptAppointerImpl, conceptAppointerImpl.ModelConceptAppointer.SubAppointers, collectionId);
    }

    /// <summary>
    /// The property-owner builders read ModelPropertyOwner before the cast, so that getter runs
    /// even when the cast then fails. This one wraps RealizedContracts in a ContractCollectionImpl.
    /// </summary>
    public static ContractCollectionImpl GetPropertyOwnerRealizedContractsCollectionImpl(this IPropertyOwnerImpl propertyOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var propertyOwner = propertyOwnerImpl.ModelPropertyOwner;
        var objectManager = ((ObjectImpl)propertyOwnerImpl).ObjectManager;
        return new ContractCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, propertyOwnerImpl, propertyOwner.RealizedContracts, collectionId);
    }

    /// <summary>
    /// Wraps AutoAppointedConcepts in a ConceptCollectionImpl owned by the property owner.
    /// </summary>
    public static ConceptCollectionImpl GetPropertyOwnerAutoAppointedConceptCollectionImpl(this IPropertyOwnerImpl propertyOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var propertyOwner = propertyOwnerImpl.ModelPropertyOwner;
        var objectManager = ((ObjectImpl)propertyOwnerImpl).ObjectManager;
        return new ConceptCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, propertyOwnerImpl, propertyOwner.AutoAppointedConcepts, collectionId);
    }

    /// <summary>
    /// Wraps AllContracts in the same ContractCollectionImpl type used for RealizedContracts.
    /// </summary>
    public static ContractCollectionImpl GetPropertyOwnerAllContractCollectionImpl(this IPropertyOwnerImpl propertyOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var propertyOwner = propertyOwnerImpl.ModelPropertyOwner;
        var objectManager = ((ObjectImpl)propertyOwnerImpl).ObjectManager;
        return new ContractCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, propertyOwnerImpl, propertyOwner.AllContracts, collectionId);
    }

    /// <summary>
    /// Wraps InheritedConcepts in a ConceptCollectionImpl owned by the property owner.
    /// </summary>
    public static ConceptCollectionImpl GetPropertyOwnerInheritedConceptCollectionImpl(this IPropertyOwnerImpl propertyOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var propertyOwner = propertyOwnerImpl.ModelPropertyOwner;
        var objectManager = ((ObjectImpl)propertyOwnerImpl).ObjectManager;
        return new ConceptCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, propertyOwnerImpl, propertyOwner.InheritedConcepts, collectionId);
    }

    /// <summary>
    /// Wraps Scopes in a PropertyOwnerScopeCollectionImpl.
    /// </summary>
    public static PropertyOwnerScopeCollectionImpl GetPropertyOwnerScopeCollectionImpl(this IPropertyOwnerImpl propertyOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var propertyOwner = propertyOwnerImpl.ModelPropertyOwner;
        var objectManager = ((ObjectImpl)propertyOwnerImpl).ObjectManager;
        return new PropertyOwnerScopeCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, propertyOwnerImpl, propertyOwner.Scopes, collectionId);
    }

    /// <summary>
    /// Wraps the model's ParentGroups in a MultiCatalogNodeCollectionImpl, with the group owner as
    /// owning object.
    /// </summary>
    public static MultiCatalogNodeCollectionImpl GetGroupPropertyOwnerMultiCatalogNodeCollectionImpl(this IGroupPropertyOwnerImpl groupPropertyOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)groupPropertyOwnerImpl).ObjectManager;
        return new MultiCatalogNodeCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, groupPropertyOwnerImpl, groupPropertyOwnerImpl.ModelGroupPropertyOwner.ParentGroups,
            collectionId);
    }

    /// <summary>
    /// Wraps AllDocuments in an OwnedDocumentCollectionImpl, unlike Documents below, which uses
    /// DocumentCollectionImpl.
    /// </summary>
    public static OwnedDocumentCollectionImpl GetDocumentOwnerAllDocumentCollectionImpl(this IDocumentOwnerImpl documentOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)documentOwnerImpl).ObjectManager;
        return new OwnedDocumentCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, documentOwnerImpl, documentOwnerImpl.ModelDocumentOwner.AllDocuments, collectionId);
    }

    /// <summary>
    /// Wraps the owner's Documents in a DocumentCollectionImpl.
    /// </summary>
    public static DocumentCollectionImpl GetDocumentOwnerDocumentCollectionImpl(this IDocumentOwnerImpl documentOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)documentOwnerImpl).ObjectManager;
        return new DocumentCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, documentOwnerImpl, documentOwnerImpl.ModelDocumentOwner.Documents, collectionId);
    }

    /// <summary>
    /// Reads StringAttributes through StringAttributeOwner rather than through a Model-prefixed
    /// property like the other receivers, and wraps them in a StringAttributeCollectionImpl.
    /// </summary>
    public static StringAttributeCollectionImpl GetStringAttributeCollectionImpl(this IStringAttributeOwnerImpl stringAttributeOwnerImpl, ApiObjectIdentifier collectionId)
    {
        var objectManager = ((ObjectImpl)stringAttributeOwnerImpl).ObjectManager;
        return new StringAttributeCollectionImpl(objectManager, objectManager.PropertiesModelRegistry, stringAttributeOwnerImpl, stringAttributeOwnerImpl.StringAttributeOwner.StringAttributes,
            collectionId);
    }
}
