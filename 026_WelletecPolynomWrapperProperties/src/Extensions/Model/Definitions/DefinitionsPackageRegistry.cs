/*
 * Creates persistent definition data through the object manager by building a dictionary of
 * initial values keyed by data member names. Group creation returns the raw data to the caller,
 * while right creation wraps the new data as a model object through the package factory.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions
{
    public class DefinitionsPackageRegistry : ModelRegistry, IDefinitionsPackageRegistry
    {
        public IDefinitionGroupData CreateDefinitionCatalogNodeData<T>(Guid id, IDefinitionCatalog catalog, IDefinitionGroup parentNode, string name)
            where T : class, IDefinitionGroupData
        {
            // The group's catalog is the given one, or else the parent's. If catalog is null,
            // parentNode must not be null, or this dereference throws. Only an explicit catalog
            // sets WhereRootNode, so passing just a parent creates a nested node that inherits the
            // parent's catalog.
            var localCatalog = catalog ?? parentNode.DefinitionCatalog;
            var data = new Dictionary<string, object>
                           {
                               { nameof(IDefinitionData.Id), id },
                               { nameof(IDefinitionGroupData.Name), name },
                               { nameof(IDefinitionGroupData.Catalog), localCatalog?.Data },
                               // A top-level group is also its catalog's root node (the catalog's RootNodes).
                               { nameof(IDefinitionGroupData.WhereRootNode), catalog?.Data },
                               { nameof(IDefinitionGroupData.ParentNode), parentNode?.Data },
                           };
            return (IDefinitionGroupData)_objectManager.Create<T>(CoreObjectStorageType.Persistent, data);
        }

        public IDefinitionsPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Both arguments are dereferenced for their Data, so neither may be null.
        /// </summary>
        public IDefinitionRight CreateDefinitionRight(ISecurityAccessSubject subject, IDefinitionsSecurity definitionsSecurity)
        {
            var data = new Dictionary<string, object>
                           {
                               { nameof(DefinitionRightData.Subject), subject.Data },
                               { nameof(DefinitionRightData.DefinitionSecurity),definitionsSecurity.Data },
                           };
            var definitionRightData = _objectManager.Create<DefinitionRightData>(CoreObjectStorageType.Persistent, data);
            return ModelObjectsFactory.CreateDefinitionRight(definitionRightData);
        }

        public DefinitionsPackageRegistry(IDefinitionsPackageFactory modelObjectsFactory, ICoreObjectManager objectManager)
            : base(modelObjectsFactory, objectManager)
        {
            ModelObjectsFactory = modelObjectsFactory;
        }
    }
}
