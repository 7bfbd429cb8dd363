/*
 * Removes a role's right from a reference's security as a logged operation. Create reads the
 * reference security and the role from the first two request parameters, validates both and
 * returns the new operation's data. GetItemsToProcess gathers the reference's child catalog
 * securities, the first concept, link definition, property definition and measure entity when
 * present, and the catalog subtrees to five levels. ExecuteOverride performs the removal through
 * the reference security logger.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations.Exceptions;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System.Collections.Generic;
using System.Linq;

internal class RemoveReferenceRightAsyncOperationImpl : AsyncOperationWithProcessingItemsImpl
{
    private readonly IReferenceSecurity _referenceSecurity;
    private readonly IRole _role;
    private const int DepthLimit = 5;

    public RemoveReferenceRightAsyncOperationImpl(ObjectManager objectManager, IReferenceSecurity referenceSecurity, IRole role)
        : base(objectManager, Meta.RemoveReferenceRightAsyncOperation, false)
    {
        _referenceSecurity = referenceSecurity;
        _role = role;
    }

    protected override IList<IPublisher> GetItemsToProcess()
    {
        var potentialResult = new List<IPublisher>();

        // Direct child catalog securities come first in the list.
        foreach (var childSecurity in _referenceSecurity.ChildrenCatalogSecurities)
        {
            potentialResult.Add(childSecurity);
        }

        var registry = ObjectManager.PropertiesModelRegistry;

        // Only the first item of each registry is added, and only if that registry is not empty.
        var firstConcept = registry.ConceptsPackageRegistry.AllConcepts.FirstOrDefault();
        if (firstConcept != null)
        {
            potentialResult.Add(firstConcept);
        }

        var firstLink = registry.LinksPackageRegistry.AllLinkDefinitions.FirstOrDefault();
        if (firstLink != null)
        {
            potentialResult.Add(firstLink);
        }

        var firstDefinition = registry.PropertyDefinitionsPackageRegistry.AllPropertyDefinitions.FirstOrDefault();
        if (firstDefinition != null)
        {
            potentialResult.Add(firstDefinition);
        }

        var firstMeasureEntity = registry.MeasurementsModelRegistry.AllMeasureEntities.FirstOrDefault();
        if (firstMeasureEntity != null)
        {
            potentialResult.Add(firstMeasureEntity);
        }

        // Each pass re-adds every child catalog security and then its descendants exactly i levels
        // down, so the list can hold the same item more than once. Take two catalogs with three
        // children each and four non-empty registries. That gives 2 + 4 + 2 × (1 + 3) = 14 items
        // after pass 0. The size check runs before each pass.
        for (int i = 0; potentialResult.Count <= 100 && i < DepthLimit; i++)
        {
            foreach (var childSecurity in _referenceSecurity.ChildrenCatalogSecurities)
            {
                potentialResult.Add(childSecurity);
                RecursiveAddItemsToProcess(childSecurity, 0, i, potentialResult);
            }
        }

        return potentialResult;
    }

    private void RecursiveAddItemsToProcess(IStructureSecurity security, int currentDepth, int targetDepth, IList<IPublisher> itemsToProcess)
    {
        // Descends through ChildrenSecurities. Depth 0 means the direct children of the catalog
        // passed in.
        foreach (var childSecurity in security.ChildrenSecurities)
        {
            if (targetDepth == currentDepth)
            {
                itemsToProcess.Add(childSecurity);
            }
            else
            {
                RecursiveAddItemsToProcess(childSecurity, currentDepth + 1, targetDepth, itemsToProcess);
            }
        }
    }

    protected override void ExecuteOverride()
    {
        // The removal runs as a delegate inside the logger call, together with the reference and
        // the role.
        ObjectManager.EventLoggersSource.ReferenceSecurityLogger.LogReferenceAdminRemoving(
            () => _referenceSecurity.RemoveRight(_role), _referenceSecurity.Reference, _role);
    }

    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var securityData = (ApiObjectData)objectData.Parameters[0];
        var objectManager = sessionData.ObjectManager;
        var securityImpl = objectManager.GetObjectImpl<ReferenceSecurityImpl>(securityData);
        // Validated before the role is resolved, with a label naming the object for the error.
        securityImpl.EnsureValid("Настройки безопасности справочника");

        var context = objectManager.PropertiesModelRegistry.SecurityModelRegistry;

        var roleData = (ApiObjectData)objectData.Parameters[1];
        var roleImpl = objectManager.GetObjectImpl<RoleImpl>(roleData);
        roleImpl.EnsureValid("Роль");

        var role = roleImpl.Role;

        var implementation = new RemoveReferenceRightAsyncOperationImpl(objectManager, securityImpl.ReferenceSecurity.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IReferenceSecurity>(), role.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole>());

        operationImpl.ReturnResult(implementation.GetData());
    }
}
