/*
 * Declares the definitions registry: it exposes its factory, creates group data of a caller-chosen
 * type for a catalog node, and creates a right for a security access subject.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

using system = System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

public interface IDefinitionsPackageRegistry : IModelRegistry
{
    IDefinitionsPackageFactory ModelObjectsFactory { get; }

    /// <summary>
    /// T must be a reference type implementing IDefinitionGroupData; the result is typed as the
    /// interface, not as T.
    /// </summary>
    IDefinitionGroupData CreateDefinitionCatalogNodeData<T>(system.Guid id, IDefinitionCatalog catalog, IDefinitionGroup parentNode, string name)
    where T : class, IDefinitionGroupData;

    IDefinitionRight CreateDefinitionRight(Welletec.Polynom.Wrapper.Security.Extensions.Model.ISecurityAccessSubject subject, IDefinitionsSecurity definitionsSecurity);
}
