/*
 * Model object over stored group-concept right data that keeps Read and ReadWrite consistent:
 * clearing Read clears ReadWrite, and setting ReadWrite sets Read. Values pass straight through to
 * Data, while Security and Subject are wrapped anew by registry factories on each read. A real
 * change to either flag runs the dependent update with notifications suppressed, then reports once
 * to Security.ChangedRight. That way a cascaded change causes no second report. CompleteCreate
 * seeds a right in the access control manager for each subject listed in the reference security.
 */
using System;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

/// <summary>
/// Объект, хранящий информацию о правах группы на объект.
/// </summary>
public class GroupConceptRightStorable : ModelObject, IGroupConceptRightStorable
{
    private readonly IPropertiesModelRegistry _registry;
    private readonly IAccessControlManager _accessControlManager;
    private readonly IStructureConceptRightStorableBehavior _structureConceptRightStorableBehavior;

    /// <summary>
    /// Set while a dependent flag update runs, so the nested setter does not report to Security
    /// separately from the outer one.
    /// </summary>
    private bool _notificationsAreDisabled;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="data">Данные.</param>
    /// <param name="registry">Регистратор.</param>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    /// <param name="accessControlManager">Менеджер управления доступом.</param>
    public GroupConceptRightStorable(IGroupConceptRightStorableData data, IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager, IAccessControlManager accessControlManager) :
        base(data, subscriptionsManager, registry)
    {
        _registry = registry;
        _accessControlManager = accessControlManager;
        // One behavior instance per object; ResetUniqueColumnsHash delegates to it.
        _structureConceptRightStorableBehavior =
            _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateStructureConceptRightBehavior(this);
    }

    /// <summary>
    /// Данные.
    /// </summary>
    public new IGroupConceptRightStorableData Data => (IGroupConceptRightStorableData)base.Data;

    /// <summary>
    /// <inheritdoc cref="IStructureConceptRight.ResetUniqueColumnsHash"/>.
    /// </summary>
    public void ResetUniqueColumnsHash()
    {
        _structureConceptRightStorableBehavior.ResetUniqueColumnsHash();
    }

    #region IStructureConceptRight

    /// <summary>
    /// <inheritdoc cref="IStructureConceptRight.BigHash"/>.
    /// </summary>
    public Guid BigHash
    {
        get => Data.BigHash;
        set => Data.BigHash = value;
    }

    /// <summary>
    /// <inheritdoc cref="IStructureConceptRight.Hash"/>
    /// </summary>
    public int Hash
    {
        get => Data.Hash;
        set => Data.Hash = value;
    }

    /// <summary>
    /// <inheritdoc cref="IStructureConceptRight.Read"/>.
    /// </summary>
    public bool Read
    {
        get => Data.Read;
        set
        {
            // The stored value is compared before and after the write, so rewriting the same value
            // returns early with no cascade and no ChangedRight call.
            bool oldValue = Read;
            Data.Read = value;
            bool newValue = Read;

            if (oldValue == newValue)
            {
                return;
            }

            // Losing Read also removes ReadWrite. Because this runs inside AfterValueChangedInner,
            // the nested ReadWrite setter changes data but does not report on its own.
            Action action = () =>
            {
                if (!Read && ReadWrite)
                {
                    ReadWrite = false;
                }
            };
            AfterValueChangedInner(action);
        }
    }

    /// <summary>
    /// <inheritdoc cref="IStructureConceptRight.ReadWrite"/>.
    /// </summary>
    public bool ReadWrite
    {
        get => Data.ReadWrite;
        set
        {
            bool oldValue = ReadWrite;
            Data.ReadWrite = value;
            bool newValue = ReadWrite;

            if (oldValue == newValue)
            {
                return;
            }

            // Granting ReadWrite implies Read, so Read is turned on through its setter, inside the
            // suppressed scope.
            Action action = () =>
            {
                if (ReadWrite && !Read)
                {
                    Read = true;
                }
            };
            AfterValueChangedInner(action);
        }
    }

    /// <summary>
    /// <inheritdoc cref="IStructureConceptRight.Security"/>.
    /// </summary>
    public IStructureConceptSecurity Security
    {
        // A new wrapper is made on every read, and a null value stores null data.
        get => _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateConceptSecurity(Data.Security);
        set => Data.Security = value?.Data;
    }

    /// <summary>
    /// <inheritdoc cref="IStructureConceptRight.Subject"/>.
    /// </summary>
    public IRole Subject
    {
        get => _registry.SecurityModelRegistry.ModelObjectsFactory.CreateRole(Data.Subject);
        set => Data.Subject = value?.Data;
    }

    /// <summary>
    /// <inheritdoc cref="IStructureConceptRight.IsThereConflict"/>.
    /// </summary>
    public bool IsThereConflict()
    {
        // Looks up the structure-level right for the same subject; First throws
        // InvalidOperationException if there is none. Example: Read true here but Read false at
        // structure level gives true.
        IStructureRight conflictedStructureRight = Security.StructureSecurity.Rights
            .First(right => right.Subject == Subject);
        if (ReadWrite && !conflictedStructureRight.ReadWrite)
        {
            return true;
        }

        if (Read && !conflictedStructureRight.Read)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Реализация <see cref="IAbleToHaveConflict.AbleToHaveConflictData"/>.
    /// </summary>
    public IAbleToHaveConflictData AbleToHaveConflictData => Data;

    #endregion IStructureConceptRight

    /// <summary>
    /// <inheritdoc cref="IDeleteable.Delete"/>
    /// </summary>
    public void Delete()
    {
        Data.PrivateDelete();
    }

    /// <summary>
    /// <inheritdoc cref="ModelObject.ProcessMemberChangedEvent"/>
    /// </summary>
    protected override void ProcessMemberChangedEvent(string? memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        // Raises property changes for the six data-backed members under their own names; other
        // names reach only the base handler.
        switch (memberName)
        {
            case nameof(BigHash):
                OnPropertyChanged(nameof(BigHash));
                break;
            case nameof(Hash):
                OnPropertyChanged(nameof(Hash));
                break;
            case nameof(Read):
                OnPropertyChanged(nameof(Read));
                break;
            case nameof(ReadWrite):
                OnPropertyChanged(nameof(ReadWrite));
                break;
            case nameof(Security):
                OnPropertyChanged(nameof(Security));
                break;
            case nameof(Subject):
                OnPropertyChanged(nameof(Subject));
                break;
        }
    }

    /// <summary>
    /// Trace for setting Read false while ReadWrite is true: the outer call sets the flag and runs
    /// the action. The action sets ReadWrite false, whose nested call sees the flag already set and
    /// skips both the reset and the report. The outer call then resets the flag and calls
    /// ChangedRight once.
    /// </summary>
    private void AfterValueChangedInner(Action otherRightsUpdatingAction)
    {
        // Remembered so that only the outermost call clears the flag in finally; nested calls
        // leave it set.
        bool notificationsAlreadyAreDisabled = _notificationsAreDisabled;
        try
        {
            _notificationsAreDisabled = true;
            otherRightsUpdatingAction.Invoke();
        }
        finally
        {
            if (!notificationsAlreadyAreDisabled)
            {
                _notificationsAreDisabled = false;
            }
        }

        // Reached with the flag clear only by the outermost call, and also after an exception has
        // left the action.
        if (!_notificationsAreDisabled)
        {
            Security.ChangedRight(this);
        }
    }

    #region IInNeedToCompleteCreate

    /// <summary>
    /// <inheritdoc cref="IInNeedToCompleteCreate.CompleteCreate"/>.
    /// </summary>
    public void CompleteCreate()
    {
        ApplyDefaultRights();
    }

    /// <summary>
    /// Применяет права по умолчанию.
    /// </summary>
    private void ApplyDefaultRights()
    {
        // Each subject listed in the reference security gets the same right on this object's data.
        foreach (IReferenceRight referenceRight in Security.StructureSecurity.ReferenceSecurity.Rights)
        {
            var right = new Right(true, true, false);
            _accessControlManager.SetRight(referenceRight.Subject, Data, right);
        }
    }

    #endregion IInNeedToCompleteCreate
}
