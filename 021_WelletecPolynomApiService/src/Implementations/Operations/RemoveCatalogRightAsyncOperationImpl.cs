/*
 * Removes a role's right from a catalog's structure security as a logged operation. Create reads
 * the security from the first request parameter and the role from the second, validates both,
 * wraps them for the model and returns the new operation's data. GetItemsToProcess lists the
 * securities beneath the catalog level by level, up to five levels, stopping once more than 100
 * are gathered. ExecuteOverride performs the removal through the access-control logger.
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

internal class RemoveCatalogRightAsyncOperationImpl : AsyncOperationWithProcessingItemsImpl
{
    private readonly IStructureSecurity _structureSecurity;
    private readonly IRole _role;
    /// <summary>
    /// Number of depth passes in GetItemsToProcess, covering child levels 0 through 4 below the
    /// given security.
    /// </summary>
    private const int DepthLimit = 5;

    public RemoveCatalogRightAsyncOperationImpl(ObjectManager objectManager, IStructureSecurity structureSecurity, IRole role)
        : base(objectManager, Meta.RemoveCatalogRightAsyncOperation, false)
    {
        _structureSecurity = structureSecurity;
        _role = role;
    }

    protected override IList<IPublisher> GetItemsToProcess()
    {
        var potentialResult = new List<IPublisher>();

        // Pass i adds only the securities exactly i levels under the given one, walking from the
        // top each time, and depth 0 is its direct children. The count is checked before each
        // pass, so a pass can push the total past 100.
        for (int i = 0; potentialResult.Count <= 100 && i < DepthLimit; i++)
        {
            RecursiveAddItemsToProcess(_structureSecurity, 0, i, potentialResult);
        }

        return potentialResult;
    }

    private void RecursiveAddItemsToProcess(IStructureSecurity security, int currentDepth, int targetDepth, IList<IPublisher> itemsToProcess)
    {
        // Children are found through the structure item's securable child items, not the security
        // itself.
        foreach (var childSecurity in security.StructureItem.ChildrenSecuritableStructureItems.Select(item => item.Security))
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
        // The removal is handed to the logger as a delegate along with the catalog and the role.
        // The structure item is cast to IBaseCatalog, so a structure item that is not a catalog
        // throws InvalidCastException before anything is removed.
        ObjectManager.EventLoggersSource.AccessControlLogger.LogBaseCatalogRightRemoving(
            () => _structureSecurity.RemoveRight(_role), (IBaseCatalog)_structureSecurity.StructureItem, _role);
    }

    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var securityData = (ApiObjectData)objectData.Parameters[0];
        var objectManager = sessionData.ObjectManager;
        var securityImpl = objectManager.GetObjectImpl<StructureSecurityImpl>(securityData);
        // Validated before the role is resolved, with a label naming the object for the error.
        securityImpl.EnsureValid("Настройки безопасности каталога");

        var roleData = (ApiObjectData)objectData.Parameters[1];
        var roleImpl = objectManager.GetObjectImpl<RoleImpl>(roleData);
        roleImpl.EnsureValid("Роль");

        var role = roleImpl.Role;

        // Both objects are converted to their wrapper-model interfaces, which the constructor
        // stores.
        var implementation = new RemoveCatalogRightAsyncOperationImpl(objectManager, securityImpl.StructureSecurity.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureSecurity>(), role.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole>());

        operationImpl.ReturnResult(implementation.GetData());
    }
}
