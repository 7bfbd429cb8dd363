/*
 * Recalculates access rights across the definitions security and all standard-reference
 * hierarchies, for administrators only. GetItemsToProcess builds a list of security publishers
 * level by level. It starts from the reference securities and descends through their children, up
 * to five levels, stopping once more than 100 items are collected. ExecuteOverride does the
 * recalculation. Create returns the data of a new instance built on the session's object manager.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Operations.Exceptions;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using System.Collections.Generic;
using System.Linq;

internal class RecalculateAllRightsAsyncOperationImpl : AsyncOperationWithProcessingItemsImpl
{
    /// <summary>
    /// Number of depth passes in GetItemsToProcess, covering depths 0 through 4.
    /// </summary>
    private const int DepthLimit = 5;

    public RecalculateAllRightsAsyncOperationImpl(ObjectManager objectManager) : base(objectManager, Meta.RecalculateAllRightsAsyncOperation, false)
    {
    }

    protected override IList<IPublisher> GetItemsToProcess()
    {
        var potentialResult = new List<IPublisher>();

        // Each pass collects exactly depth i, re-walking from the roots. The size check runs
        // before a pass, so the last pass can go over 100. With 60 items at depth 0 and 50 at
        // depth 1, the count is 110 after pass 1 and no depth-2 pass runs.
        for (int i = 0; potentialResult.Count <= 100 && i < DepthLimit; i++)
        {
            RecursiveAddItemsToProcess(0, i, potentialResult);
        }

        return potentialResult;
    }

    private void RecursiveAddItemsToProcess(int currentDepth, int targetDepth, IList<IPublisher> itemsToProcess)
    {
        // Depth 0 is the security of each standard reference. Deeper levels are reached through
        // the reference-level overload.
        foreach (var reference in ObjectManager.PropertiesModelRegistry.StandardReferencesPackageRegistry.AllStandardReferencesCollection.Select(reference => reference.Security))
        {
            if (targetDepth == currentDepth)
            {
                itemsToProcess.Add(reference);
            }
            else
            {
                RecursiveAddItemsToProcess(reference, currentDepth + 1, targetDepth, itemsToProcess);
            }
        }
    }

    /// <summary>
    /// Descends through a reference's child catalog securities. The overload for the next level is
    /// picked by the static type of those children.
    /// </summary>
    private void RecursiveAddItemsToProcess(IReferenceSecurity security, int currentDepth, int targetDepth, IList<IPublisher> itemsToProcess)
    {
        foreach (var childSecurity in security.ChildrenCatalogSecurities)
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
    /// <summary>
    /// Descends through securable child structure items, taking each item's security.
    /// </summary>
    private void RecursiveAddItemsToProcess(IStructureSecurity security, int currentDepth, int targetDepth, IList<IPublisher> itemsToProcess)
    {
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
        // The check runs before any recalculation, so a non-administrator changes nothing and gets
        // an AccessControlException.
        if (ObjectManager.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.CurrentUser.IsAdministrator)
        {
            // Definitions security is recalculated first, then each standard reference's whole
            // hierarchy.
            ObjectManager.PropertiesModelRegistry.DefinitionsSecurity.RecalculateAllRights();
            foreach (var reference in ObjectManager.PropertiesModelRegistry.StandardReferencesPackageRegistry.AllStandardReferencesCollection.Select(reference => reference.Security))
            {
                reference.RecalculateAllRightsWholeHierarchy();
            }
        }
        else
        {
            throw new AccessControlException("Для этой операции необходимы права Администратора НСИ");
        }
    }

    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var implementation = new RecalculateAllRightsAsyncOperationImpl(sessionData.ObjectManager);

        operationImpl.ReturnResult(implementation.GetData());
    }
}
