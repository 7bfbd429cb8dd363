/*
 * Builds property collection implementations for an object. GetPropertyCollectionImpl reuses a
 * registered collection when one is live, or creates one otherwise. Both GetProperties variants
 * always construct a new collection with owner properties built from loose parameters and return
 * its identifier; they differ only in the onlyFromContextGroup flag. CreateOwnerProperties picks
 * its options and concept filter out of the parameters by type.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Helpers;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Api.Service.Internal;

internal static class PropertyCollectionHelper
{
    public static PropertyCollectionImpl GetPropertyCollectionImpl(ObjectManager objectManager,
        Implementations.Objects.ObjectImpl objectImpl, IPropertyOwner propertyOwner,
        ApiObjectIdentifier collectionId)
    {
        // The lookup returns null for a missing or disconnected collection, in which case a new
        // one is constructed.
        return objectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ?? new PropertyCollectionImpl(
            objectManager, objectImpl, propertyOwner, collectionId);
    }

    public static ApiObjectIdentifier GetProperties(Implementations.Objects.ObjectImpl objectImpl,
        IPropertyOwner propertyOwner, ObjectManager objectManager, ApiObjectIdentifier collectionId,
        params object[] parameters)
    {
        var ownerProperties = CreateOwnerProperties(objectManager, propertyOwner, false, parameters);
        // A new implementation is built on every call, even when one with this identifier already
        // exists.
        var impl = new PropertyCollectionImpl
            (objectManager, objectImpl, propertyOwner, ownerProperties, collectionId);
        return impl.Identifier;
    }

    public static ApiObjectIdentifier GetPropertiesOnlyFromContextGroup(Implementations.Objects.ObjectImpl objectImpl,
        IPropertyOwner propertyOwner, ObjectManager objectManager, ApiObjectIdentifier collectionId,
        params object[] parameters)
    {
        var ownerProperties = CreateOwnerProperties(objectManager, propertyOwner, true, parameters);
        var impl = new PropertyCollectionImpl(objectManager, objectImpl, propertyOwner, ownerProperties,
            collectionId);

        return impl.Identifier;
    }

    private static IOwnerProperties CreateOwnerProperties(ObjectManager objectManager,
        IPropertyOwner propertyOwner, bool onlyFromContextGroup, params object[] parameters)
    {
        // Stays at its default value when no options are passed.
        PropertyCollectionOptions parOptions = default;
        IConceptAppointer parFilterBy = null;


        // Parameters are matched by type and later ones win; for example, (optsA, appointer,
        // optsB) uses optsB and appointer, and values of any other type are ignored.
        foreach (object par in parameters)
        {
            switch (par)
            {
                case PropertyCollectionOptions options:
                    parOptions = options;
                    break;
                case IConceptAppointer conceptAppointer:
                    parFilterBy = conceptAppointer;
                    break;
            }
        }

        // Without a concept appointer, the filter is passed as null.
        return new OwnerProperties(
            propertyOwner.WrapperPropertyOwner,
            objectManager.PropertiesModelRegistry,
            propertyOwner.SubscriptionsManager,
            parOptions.FromPropertyCollectionOptions(),
            objectManager,
            parFilterBy?.WrapperConceptAppointer,
            onlyFromContextGroup);
    }
}
