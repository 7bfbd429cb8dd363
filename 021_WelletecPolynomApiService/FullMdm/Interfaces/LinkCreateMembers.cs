using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's forms of the link and appointment calls the wrappers take under other names:
    /// link definition groups are the wrappers' catalog nodes, links are their link instances and
    /// appointed concepts are added by AddConcept; objects by absolute code come from the registry
    /// of their kind.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(ILinkDefGroupOwner apiObject)
        {
            /// <summary>
            /// A new group under the catalog or the group; the wrappers give it their own storage type.
            /// </summary>
            public ILinkDefGroup CreateLinkDefGroup(string name, Guid? id, ObjectStorageType storageType) =>
                id.HasValue ? apiObject.CallWrapper<ILinkDefGroup>("CreateLinkDefinitionCatalogNode", id.Value, name)
                    : apiObject.CallWrapper<ILinkDefGroup>("CreateLinkDefinitionCatalogNode", name);
        }

        extension(ILinkDefinitionEnd apiObject)
        {
            /// <summary>
            /// Links the item of this end with the other end's item, checking the end's scopes.
            /// </summary>
            public ILinkInstance CreateLink(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem) =>
                apiObject.CreateLinkInstance(otherEndLinkableItem, thisEndLinkableItem);

            public void CreateLink(ILinkable otherEndLinkableItem, IEnumerable<ILinkable> thisEndLinkableItems) =>
                apiObject.CreateLinkInstances(otherEndLinkableItem, thisEndLinkableItems);

            public void DeleteLink(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem) =>
                apiObject.DeleteLinkInstance(otherEndLinkableItem, thisEndLinkableItem);

            public void DeleteLinks(ILinkable otherEndLinkableItem) => apiObject.DeleteLinkInstances(otherEndLinkableItem);
        }

        extension(ISessionObjects apiObject)
        {
            /// <summary>
            /// The object of the absolute code: each kind's code carries its own prefix and form, so the
            /// registry of its kind is the one that finds it; null when none does. A link end's code
            /// begins with its definition's, so the ends are looked at first.
            /// </summary>
            public IAbsoluteCodeableApiObject Get(string absoluteCode)
            {
                var registry = apiObject.GetRegistry();
                return apiObject.ToApiObject<IAbsoluteCodeableApiObject>(
                    (object?)registry.LinksPackageRegistry.GetLinkDefinitionEndByAbsoluteCode(absoluteCode)
                    ?? (object?)registry.LinksPackageRegistry.GetLinkDefinitionByAbsoluteCode(absoluteCode)
                    ?? (object?)registry.PropertyDefinitionsPackageRegistry.GetPropertyDefinitionByAbsoluteCode(absoluteCode)
                    ?? (object?)registry.ConceptsPackageRegistry.GetConceptPropertySourceByAbsoluteCode(absoluteCode)
                    ?? registry.ConceptsPackageRegistry.GetConceptByAbsoluteCode(absoluteCode));
            }
        }

        extension(IConceptAppointer apiObject)
        {
            /// <summary>
            /// The wrapper appoints the concept with its own default options.
            /// </summary>
            public IAppointedConcept AddAppointedConcept(IConcept concept) => apiObject.AddConcept(concept);
        }
    }
}
