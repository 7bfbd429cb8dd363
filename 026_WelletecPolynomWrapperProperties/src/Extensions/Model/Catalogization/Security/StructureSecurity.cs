/*
 * Works out the access rights of a securable structure item and writes them into the
 * access-control manager. It combines three sources: the item's own stored security record, rights
 * inherited from the parent item's security, and the rights of the linked reference security.
 * Rights, RightsStorable, SecurityConcepts, RealSecurityStorable, StructureItem and WriteAccess
 * are calculated members built by the registry's members factory. Each is derived lazily, and each
 * declares the publishers it depends on so it is recomputed when they change. Change notifications
 * re-apply access-control entries for this item, notify the linked-element security and, in most
 * cases, recurse into ChildrenSecurities. StructureItem must be set before any rights work,
 * because most paths dereference it with a null-forgiving operator.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

public abstract class StructureSecurity : IStructureSecurity
{
    /// <summary>
    /// The object id generator is reached through Registry, so Registry must be assigned before the
    /// id pair for className is requested.
    /// </summary>
    protected StructureSecurity(IPropertiesModelRegistry registry, IAccessControlManager accessControlManager,
        ISubscriptionsManager subscriptionsManager, string className)
    {
        Registry = registry;
        var objectIdData = Registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(className);
        TypeId = objectIdData.TypeId;
        ObjectId = objectIdData.Id;
        AccessControlManager = accessControlManager;
        SubscriptionsManager = subscriptionsManager;
    }

    /// <summary>
    /// Mirrors the upward walk of GetWriteAccessValue so that WriteAccess is recomputed when any
    /// link in that walk changes. At each level it subscribes to RealSecurityStorable and stops at
    /// the first level that has one, because that level decides the value. Otherwise it adds the
    /// item, the item's parent pointer and the parent's Security, then climbs. For example, if this
    /// level has no record and its parent has one, the list holds five publishers.
    /// </summary>
    private IList<IPublisher> GetWriteAccessPublishers()
    {
        var publishers = new List<IPublisher>();

        var current = this as IStructureSecurity;

        while (current != null)
        {
            publishers.Add(new MemberProxy(current, nameof(RealSecurityStorable)));
            if (current.RealSecurityStorable != null)
                return publishers;

            publishers.Add(new MemberProxy(current, nameof(StructureItem)));
            var structureItem = current.StructureItem;
            if (structureItem is null)
                return publishers;

            publishers.Add(new MemberProxy(structureItem, nameof(structureItem.ParentStructureItemWithSecurity)));
            var parentStructureItemWithSecurity = structureItem.ParentStructureItemWithSecurity;
            // Cleared before the parent check so the loop ends when the item has no securable
            // parent.
            current = null;
            if (parentStructureItemWithSecurity != null)
            {
                publishers.Add(new MemberProxy(parentStructureItemWithSecurity, nameof(parentStructureItemWithSecurity.Security)));
                current = parentStructureItemWithSecurity.Security;
            }
        }

        return publishers;
    }

    /// <summary>
    /// Returns the WriteAccess of the nearest level, counting this one, that has a stored record.
    /// It returns false when no level up the ParentSecurity chain has one.
    /// </summary>
    private bool GetWriteAccessValue()
    {
        IStructureSecurityStorable? storable = null;
        var current = this as IStructureSecurity;
        while (current != null)
        {
            storable = current.RealSecurityStorable;
            if (storable is not null)
                return storable.WriteAccess;

            current = current.ParentSecurity;
        }

        return false;
    }

    protected abstract IStructureRight CreateStructureRight(IStructureRightStorable storableRight);

    /// <summary>
    /// Maps each storable right to its wrapper so that DeriveRights hands back the same
    /// IStructureRight objects across recalculations. DeriveRights adds, replaces and prunes the
    /// entries.
    /// </summary>
    private readonly Dictionary<IStructureRightStorable, IStructureRight> _concreteRightsDictionary = new();
    private IAccessControlManager AccessControlManager { get; }

    private ILinkedElementSecurity? _linkedElementSecurity;
    /// <summary>
    /// Created on first access and kept for the lifetime of this object. It shares the registry and
    /// the access-control manager with this class.
    /// </summary>
    private ILinkedElementSecurity LinkedElementSecurity
    {
        get
        {
            if (_linkedElementSecurity is null)
                _linkedElementSecurity = new LinkedElementSecurity(this, Registry, AccessControlManager);

            return _linkedElementSecurity;
        }
    }

    /// <summary>
    /// Tag passed to SetSourceLinkRight. It is the structure item's id, so StructureItem must not
    /// be null here.
    /// </summary>
    private Guid CatalogNodeSecurityTag => StructureItem!.Id;

    /// <summary>
    /// The factory fills or reuses the weakly referenced member held in _rightsMember. It derives
    /// with DeriveRights and tracks the dependencies from SubscribeRights.
    /// </summary>
    public IModelCollection<IStructureRight> Rights => MembersFactory!.EnsureCalculatedCollectionMember(
        ref _rightsMember,
        this,
        DeriveRights,
        SubscribeRights,
        nameof(Rights)).Collection;

    protected readonly IPropertiesModelRegistry Registry;

    private IMembersFactory? MembersFactory => Registry.CommonModelRegistry.MembersFactory;

    public IModelCollection<IStructureConceptSecurity> SecurityConcepts => MembersFactory.EnsureCalculatedCollectionMember(
        ref _securityConceptsMember,
        this,
        DeriveConceptSecurities,
        SubscribeConceptSecurities,
        nameof(SecurityConcepts)).Collection;

    /// <summary>
    /// Unlike the collection members, this member is held by a strong reference once created. It
    /// re-derives when the item's StructureSecurityStorable publishes a change.
    /// </summary>
    private ICalculatedMember<IStructureSecurityStorable> RealSecurityStorableMember =>
        _realSecurityStorableMember ??= MembersFactory.CreateCalculatedMember(
            this,
            DeriveRealSecurity,
            nameof(RealSecurityStorable), SubscribeRealSecurity);

    public IStructureSecurityStorable? RealSecurityStorable => RealSecurityStorableMember.Value;

    public CoreObjectStorageType StorageType => CoreObjectStorageType.Persistent;

    public IModelCollection<IStructureRightStorable> RightsStorable => MembersFactory!.EnsureCalculatedCollectionMember(
        ref _rightsStorableMember,
        this,
        DeriveRightsStored,
        SubscribeRightsStored,
        nameof(RightsStorable)).Collection;

    /// <summary>
    /// Has no subscription function; its value lives in _securityObjectInner and is written through
    /// ReverseDeriveSecurityObject.
    /// </summary>
    private ICalculatedMember<IStructureItemWithSecurity> StructureItemMember =>
        _structureItemMember ??= MembersFactory.CreateCalculatedMember(
            this,
            DeriveSecurityObject,
            nameof(StructureItem),
            setValueFunc: ReverseDeriveSecurityObject);

    public IStructureItemWithSecurity? StructureItem
    {
        get => StructureItemMember.Value;
        set => StructureItemMember.Value = value;
    }

    /// <summary>
    /// Creates the stored record on demand and ensures the record has an entry for the concept. It
    /// then gives every reference-right subject access to that entry and notifies linked elements.
    /// </summary>
    public IStructureConceptSecurity CreateConceptSecurity(IConcept concept)
    {
        EnsureSecurity();

        // Relies on EnsureSecurity having made a record visible through RealSecurityStorable;
        // otherwise the null-forgiving dereference throws.
        var result = RealSecurityStorable!.EnsureRoleSecurityConcept(concept);

        ApplyConceptSecurityRights(result);

        return result;
    }

    /// <summary>
    /// Does nothing when there is no stored record. After removal it drops the record if nothing is
    /// left in it.
    /// </summary>
    public void DeleteConceptSecurity(IConcept concept)
    {
        if (RealSecurityStorable is null)
            return;

        RealSecurityStorable.RemoveRoleSecurityConcept(concept);
        RemovedConceptRight();
        DeleteRealSecurityIfNecessary();
    }

    /// <summary>
    /// Creates the stored record first when missing. Access-control entries for the new right are
    /// not applied here.
    /// </summary>
    public IStructureRightStorable? AddRight(ISecurityAccessSubject realRightSubject)
    {
        EnsureSecurity();

        return RealSecurityStorable!.AddRight(realRightSubject);
    }

    /// <summary>
    /// After removal, RemovedRight rebuilds this node's rights and those of every descendant from
    /// scratch, then an empty record is deleted.
    /// </summary>
    public void RemoveRight(ISecurityAccessSubject realRightSubject)
    {
        if (RealSecurityStorable is null)
            return;

        RealSecurityStorable.RemoveRight(realRightSubject);

        RemovedRight();

        DeleteRealSecurityIfNecessary();
    }

    public ISubscriptionsManager? SubscriptionsManager { get; }

    /// <summary>
    /// Null at a root item or when StructureItem is unset.
    /// </summary>
    public IStructureSecurity? ParentSecurity => StructureItem?.ParentStructureItemWithSecurity?.Security;

    /// <summary>
    /// A lazy projection: it re-reads the item's children on each enumeration, one security per
    /// child item.
    /// </summary>
    public IEnumerable<IStructureSecurity> ChildrenSecurities =>
        StructureItem.ChildrenSecuritableStructureItems.Select(item => item.Security);

    public IReferenceSecurity? ReferenceSecurity => StructureItem?.StructureItemReference?.Security;

    /// <summary>
    /// The subject gets read and read-write access to this node's security data objects and full
    /// structure rights on the item. Then linked elements are notified, the same right is passed to
    /// every child, and one processed event is emitted for this node.
    /// </summary>
    public void AddedReferenceRight(IReferenceRight right)
    {
        var subject = right.Subject;
        AddedReferenceAccessControlRight(subject);

        ApplyStructureRight(right.Subject, true, true, true);

        NotifyChildElementsAddedReferenceRight();

        foreach (var child in ChildrenSecurities)
        {
            child.AddedReferenceRight(right);
        }
        EmitAsyncOperationItemProcessedEvent();
    }

    /// <summary>
    /// Rather than removing the one subject, all rights are rebuilt so that inherited and own
    /// rights fill any gap the removed reference right leaves.
    /// </summary>
    public void RemovedReferenceRight()
    {
        RecalculateAllRights();

        NotifyChildElementsRemovedReferenceRight();

        foreach (var child in ChildrenSecurities)
        {
            child.RemovedReferenceRight();
        }
        EmitAsyncOperationItemProcessedEvent();
    }

    public void AddedAncestorStructureRight(IStructureRightStorable right)
    {
        var structureRight = GetCurrentRightBy(right.Subject);
        // While the ancestor's new right is being created its events are held, so the derived
        // rights here may not list its subject yet: the right inherited here is that new right.
        var realRight = structureRight?.RealRight ?? right;
        // Concept securities and linked elements are refreshed even when the structure right
        // itself is skipped below.
        UpdateConceptRightSeverity(realRight);

        //не касается тех у кого есть собственное право до прав предка
        if (right.GetReferenceRight(ReferenceSecurity!) is null)
            ApplyStructureRight(realRight, right.Subject);

        // The original ancestor right, not realRight, is passed down so every descendant sees the
        // right that started the change.
        NotifyChildNodesAddedAncestorCatalogNodeRight(right);
        EmitAsyncOperationItemProcessedEvent();
    }


    /// <summary>
    /// Subjects are compared with Equals; returns null when the subject has no derived right on
    /// this node.
    /// </summary>
    private IStructureRight? GetCurrentRightBy(IRole subject)
    {
        return Rights.FirstOrDefault(structureRight => Equals(structureRight.Subject, subject));
    }

    /// <summary>
    /// Rebuilds this node and then each descendant depth-first. Unlike the reference-right
    /// handlers, it emits no processed event.
    /// </summary>
    public void RemovedAncestorStructureRight()
    {
        RecalculateAllRights();
        NotifyChildNodesRemovedAncestorCatalogNodeRight();
    }

    public void AddedOrChangedConceptRight()
    {
        NotifyChildElementsAddedConceptRight();
    }

    public void RemovedConceptRight()
    {
        NotifyChildElementsRemovedConceptRight();
    }

    /// <summary>
    /// Reference subjects first get access to the new right's own data object. The right is then
    /// applied to the item unless its subject already holds a reference right, and it is handed to
    /// children as an ancestor right.
    /// </summary>
    public void AddedRight(IStructureRightStorable right)
    {
        var referenceRight = right.GetReferenceRight(ReferenceSecurity!);

        ApplyAccessControlRightsFor(right);

        //не касается тех у кого есть собственное право до прав предка
        if (referenceRight is null)
            ApplyStructureRight(right, right.Subject);

        NotifyChildNodesAddedAncestorCatalogNodeRight(right);
    }
    #region IGroupWithSecurity

    /// <summary>
    /// Uses GetWriteAccessPublishers as its dependency list, so the value follows changes anywhere
    /// in the chain of parents up to the first stored record.
    /// </summary>
    private ICalculatedMember<bool> WriteAccessMember => _writeAccessMember ??=
        Registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(
            this,
            GetWriteAccessValue,
            nameof(WriteAccess),
            GetWriteAccessPublishers);

    public bool WriteAccess => WriteAccessMember.Value;

    private ICalculatedMember<bool>? _writeAccessMember;
    
    #endregion

    /// <summary>
    /// Rights are copied before ClearAllRights wipes the item's entries, because they are
    /// re-applied afterwards. Reference rights go first with full access, then concept rights, then
    /// the remaining structure rights. Subjects that have a reference right are skipped in the last
    /// step, so the reference right wins. For example, with a reference right for A and structure
    /// rights for A and B, A keeps full access and B gets its own flags.
    /// </summary>
    public void RecalculateAllRights()
    {
        var actualRights = GetAllAppliedStructureRights();
        
        var referenceRights = ReferenceSecurity!.Rights;

        ClearAllRights();

        foreach (var right in referenceRights)
        {
            // Subjects that are no longer alive are skipped, so their entries stay removed.
            if (right.Subject.IsAlive)
                ApplyReferenceRight(right);
        }

        LinkedElementSecurity.RecalculateConceptRights();

        foreach (var right in actualRights)
        {
            var subject = right.Subject;
            if (subject is not null &&
                subject.IsAlive &&
                !referenceRights.Any(right => right.Subject == subject))
            {
                ApplyStructureRight(right, right.Subject);
            }
        }
    }

    public void OnSecuritableItemParentChanged()
    {
        RecalculateAllRightsWithHierarchy();
    }

    /// <summary>
    /// Group rights are refreshed before the rebuild so the rebuild reads their updated flags.
    /// Recursion then runs depth-first, and each node emits one processed event after its subtree.
    /// </summary>
    public void RecalculateAllRightsWithHierarchy()
    {
        UpdateRightsSeverity();

        RecalculateAllRights();
        foreach (var member in ChildrenSecurities)
        {
            member.RecalculateAllRightsWithHierarchy();
        }
        EmitAsyncOperationItemProcessedEvent();
    }

    /// <summary>
    /// Items that expose no member name for child elements allow creation and deletion. Otherwise
    /// the answer is the current user's write access to that member on the item's data object.
    /// </summary>
    public bool CurrentUserCanCreateAndDeleteChildItems
    {
        get
        {
            var memberName = StructureItem.ChildSecuritableElementsMemberName;
            if (memberName is null)
                return true;

            return StructureItem.Data!.GetAccessWrite(memberName);
        }
    }

    public bool CurrentUserCanEditSecuritySettings
    {
        get
        {
            IStructureSecurityStorable? currentSecurity = InheritedRealSecurity;

            // False both when no record exists anywhere up the chain and when the nearest record
            // denies write access.
            return currentSecurity?.WriteAccess is true;
        }
    }

    /// <summary>
    /// Returns this node's record or, failing that, the first record found walking up
    /// ParentSecurity; null when none exists.
    /// </summary>
    private IStructureSecurityStorable? InheritedRealSecurity
    {
        get
        {
            var realSecurity = RealSecurityStorable;
            var current = this as IStructureSecurity;
            while (realSecurity is null && current is not null)
            {
                current = current.ParentSecurity;

                if (current is not null)
                    realSecurity = current.RealSecurityStorable;
            }

            return realSecurity;
        }
    }

    public int ObjectId { get; }
    public short TypeId { get; }
    /// <summary>
    /// Re-applies the changed right as if it were newly added and refreshes concept securities with
    /// it. It then lets the group right derived for that subject recompute from its parent.
    /// </summary>
    public void ChangedRight(IStructureRightStorable changedRight)
    {
        AddedRight(changedRight);
        UpdateConceptRightSeverity(changedRight);

        if (GetCurrentRightBy(changedRight.Subject!) is IGroupRight groupRight)
            groupRight.OnParentRightChanged();
    }
        #region work with member fields
    /// <summary>
    /// Collection members are held weakly while scalar members are held strongly, so only the
    /// collections can be released and rebuilt by the factory.
    /// </summary>
    private WeakReference<ICalculatedCollectionMember<IStructureRight>>? _rightsMember;
    private WeakReference<ICalculatedCollectionMember<IStructureConceptSecurity>>? _securityConceptsMember;
    private ICalculatedMember<IStructureSecurityStorable>? _realSecurityStorableMember;
    private WeakReference<ICalculatedCollectionMember<IStructureRightStorable>>? _rightsStorableMember;
    private ICalculatedMember<IStructureItemWithSecurity>? _structureItemMember;
    #endregion

    #region derives

    /// <summary>
    /// Depends on the parent's Rights collection and on each parent right's subject, so renames or
    /// lifetime changes of subjects re-derive this list. It also depends on this node's stored
    /// rights.
    /// </summary>
    private IList<IPublisher> SubscribeRights()
    {
        var results = new List<IPublisher>();

        if (ParentSecurity is not null)
        {
            var parentSecurityRights = ParentSecurity.Rights;
            results.Add(parentSecurityRights);

            foreach (var right in parentSecurityRights)
            {
                var rightSubject = right.Subject;
                if (rightSubject is not null)
                    results.Add(rightSubject);
            }
        }

        results.Add(RightsStorable);
        return results;
    }

    /// <summary>
    /// Subscribing to this node's RealSecurityStorable member makes the dependency list rebuild
    /// when the record appears or disappears. The record's concept collection is added only while
    /// the record exists.
    /// </summary>
    private IList<IPublisher> SubscribeConceptSecurities()
    {
        var results = new List<IPublisher>
        {
            new MemberProxy(this, nameof(RealSecurityStorable))
        };

        if (RealSecurityStorable is not null)
            results.Add(RealSecurityStorable.ConceptSecurityData);

        return results;
    }

    private IPublisher SubscribeRealSecurity() => new MemberProxy(StructureItem, nameof(IStructureItemWithSecurity.StructureSecurityStorable));

    /// <summary>
    /// Same pattern as for concept securities: the record member, plus the record's rights
    /// collection while the record exists.
    /// </summary>
    private IList<IPublisher> SubscribeRightsStored()
    {
        var results = new List<IPublisher>
        {
            new MemberProxy(this, nameof(RealSecurityStorable))
        };

        if (RealSecurityStorable is not null)
            results.Add(RealSecurityStorable.Rights);

        return results;
    }

    /// <summary>
    /// Collects this node's stored rights plus the parent's real rights for subjects that have no
    /// own right here. For example, with an own right for A and parent rights for A and B, the list
    /// is own A plus the parent's real right for B. Cached wrappers are reused while their real
    /// right is alive, dead ones are recreated, and entries no longer listed are removed. The
    /// result is sorted by subject name, with unnamed subjects sorting as the empty string.
    /// </summary>
    private IEnumerable<IStructureRight> DeriveRights()
    {
        var storableRights = new List<IStructureRightStorable>();

        storableRights.AddRange(RightsStorable);

        if (ParentSecurity is not null)
        {
            var parentSecurityRights = ParentSecurity.Rights
                .Where(right => RightsStorable.All(structureRight => !Equals(structureRight.Subject, right.Subject)))
                .Select(right => right.RealRight)
                .Where(right => right is not null);

            storableRights.AddRange(parentSecurityRights!);
        }

        foreach (var storableRight in storableRights)
        {
            // The lookup uses the dictionary's default equality for the storable right.
            if (_concreteRightsDictionary.ContainsKey(storableRight))
            {
                if (_concreteRightsDictionary[storableRight].RealRight.IsAlive)
                    continue;
                _concreteRightsDictionary.Remove(storableRight);
            }
            _concreteRightsDictionary.Add(storableRight, CreateStructureRight(storableRight));
        }

        var rightsToDelete = new List<IStructureRightStorable>();
        foreach (var right in _concreteRightsDictionary.Keys)
        {
            // Pruning is done in a second pass because the dictionary cannot be modified while its
            // keys are enumerated.
            if (storableRights.All(structureRight => !Equals(structureRight, right)))
                rightsToDelete.Add(right);
        }

        foreach (var right in rightsToDelete)
            _concreteRightsDictionary.Remove(right);

        return _concreteRightsDictionary.Values.OrderBy(right => (right?.Subject as IAbleToHaveChangeableName)?.Name ?? string.Empty);
    }

    /// <summary>
    /// Yields an empty sequence when there is no stored record, so the collection member never
    /// receives null.
    /// </summary>
    private IEnumerable<IStructureConceptSecurity> DeriveConceptSecurities()
    {
        return RealSecurityStorable?.ConceptSecurityData ??
            (IEnumerable<IStructureConceptSecurity>)Array.Empty<IStructureConceptSecurity>();
    }

    private IStructureSecurityStorable? DeriveRealSecurity()
    {
        return StructureItem!.StructureSecurityStorable;
    }

    private IEnumerable<IStructureRightStorable> DeriveRightsStored()
    {
        return RealSecurityStorable?.Rights ??
            (IEnumerable<IStructureRightStorable>)Array.Empty<IStructureRightStorable>();
    }

    /// <summary>
    /// The structure item is held directly in a field; this member only wraps it so that changes to
    /// it publish.
    /// </summary>
    private IStructureItemWithSecurity? DeriveSecurityObject() => _securityObjectInner;

    private bool ReverseDeriveSecurityObject(IStructureItemWithSecurity? value)
    {
        _securityObjectInner = value;
        return true;
    }

    private IStructureItemWithSecurity? _securityObjectInner;
    #endregion

    #region Private Methods

    /// <summary>
    /// Every subject of a reference right on the linked reference gets read and read-write access
    /// to the concept security and to each of its stored rights. Linked elements are then told that
    /// a concept right changed.
    /// </summary>
    private void ApplyConceptSecurityRights(IStructureConceptSecurity structureConceptSecurity)
    {
        foreach (var right in StructureItem!.StructureItemReference!.Security!.Rights)
        {
            var subject = right.Subject;
            AddAllowingRightForConceptSecurityAccessControl(subject, structureConceptSecurity);
        }
        AddedOrChangedConceptRight();
    }

    /// <summary>
    /// The record is deleted only when it has neither rights nor concept data. A record that
    /// belongs to a base catalog is kept even when empty.
    /// </summary>
    private void DeleteRealSecurityIfNecessary()
    {
        if (RealSecurityStorable is null)
            return;

        if (!RealSecurityStorable.Rights.Any()
            && !RealSecurityStorable.ConceptSecurityData.Any()
            && StructureItem is not IBaseCatalog)
        {
            RealSecurityStorable.Delete();
        }
    }

    /// <summary>
    /// The cast requires the structure item to be an IGroupWithSecurity whenever a record has to be
    /// created.
    /// </summary>
    private void EnsureSecurity()
    {
        if (RealSecurityStorable is null)
            Registry.CatalogizationPackageRegistry.CreateSecuritableCatalogNodeSecurity((IGroupWithSecurity)StructureItem!);
    }

    private void RemovedRight()
    {
        RemovedAncestorStructureRight();
    }

    /// <summary>
    /// Every reference subject gets read and read-write access, with the third flag false, on the
    /// data object of the given right.
    /// </summary>
    private void ApplyAccessControlRightsFor(IStructureRightStorable right)
    {
        foreach (var referenceRight in ReferenceSecurity!.Rights)
        {
            var accessRight = new Right(true, true, false);
            AccessControlManager.SetRight(referenceRight.Subject!, right.Data, accessRight);
        }
    }

    private void NotifyChildNodesRemovedAncestorCatalogNodeRight()
    {
        foreach (var child in ChildrenSecurities)
        {
            child.RemovedAncestorStructureRight();
        }
    }

    /// <summary>
    /// Linked elements are notified first, then each concept security receives the right that
    /// changed.
    /// </summary>
    private void UpdateConceptRightSeverity(IStructureRightStorable right)
    {
        AddedOrChangedConceptRight();
        foreach (var security in SecurityConcepts)
        {
            security.StructureRightChanged(right);
        }
    }

    private void NotifyChildElementsAddedConceptRight()
    {
        LinkedElementSecurity.AddedConceptRight();
    }

    private void NotifyChildElementsRemovedConceptRight()
    {
        LinkedElementSecurity.RemovedConceptRight();
    }

    private void NotifyChildElementsAddedReferenceRight()
    {
        LinkedElementSecurity.AddedReferenceRight();
    }

    private void NotifyChildElementsRemovedReferenceRight()
    {
        LinkedElementSecurity.RemovedReferenceRight();
    }

    private void NotifyChildNodesAddedAncestorCatalogNodeRight(IStructureRightStorable right)
    {
        //Распространяет на дочерние структурьные элементы
        foreach (var child in ChildrenSecurities)
            child.AddedAncestorStructureRight(right);
    }

    /// <summary>
    /// Applies only this node's share of a reference right, with no notifications or recursion, for
    /// use inside RecalculateAllRights.
    /// </summary>
    private void ApplyReferenceRight(IReferenceRight right)
    {
        var subject = right.Subject;
        AddedReferenceAccessControlRight(subject);

        ApplyStructureRight(right.Subject, true, true, true);
    }
    #endregion

    #region IGroup
    /// <summary>
    /// A separate list, so clearing and re-applying rights does not depend on the live collection
    /// while it is enumerated.
    /// </summary>
    private List<IStructureRight> GetAllAppliedStructureRights()
    {
        return new List<IStructureRight>(Rights);
    }

    /// <summary>
    /// A null right applies nothing. This overload and the next differ only in where the three
    /// flags are read from.
    /// </summary>
    private void ApplyStructureRight(IStructureRight? right, ISecurityAccessSubject? subject)
    {
        if (right == null)
            return;

        var read = right.Read;
        var readWrite = right.ReadWrite;
        var creatingDeleting = right.CreatingDeleting;

        ApplyStructureRight(subject, read, readWrite, creatingDeleting);
    }

    private void ApplyStructureRight(IStructureRightStorable? right, ISecurityAccessSubject? subject)
    {
        if (right == null)
            return;

        var read = right.Read;
        var readWrite = right.ReadWrite;
        var creatingDeleting = right.CreatingDeleting;

        ApplyStructureRight(subject, read, readWrite, creatingDeleting);
    }

    /// <summary>
    /// The subject gets read and read-write access, with the third flag false, on this node's
    /// record data, on each concept security and its rights, and on each stored right's data.
    /// </summary>
    private void AddedReferenceAccessControlRight(ISecurityAccessSubject? subject)
    {
        var accessRight = new Right(true, true, false);
        if (RealSecurityStorable is not null)
        {
            AccessControlManager.SetRight(subject, RealSecurityStorable.Data, accessRight);
        }

        foreach (var conceptSecurity in SecurityConcepts)
        {
            AddAllowingRightForConceptSecurityAccessControl(subject, conceptSecurity);
        }

        var rightAccessRight = new Right(true, true, false);
        foreach (var right in RightsStorable)
        {
            AccessControlManager.SetRight(subject, right.Data, rightAccessRight);
        }
    }

    private void AddAllowingRightForConceptSecurityAccessControl(IAccessControlSubject? subject, IStructureConceptSecurity structureConceptSecurity)
    {
        var accessRight = new Right(true, true, false);
        AccessControlManager.SetRight(subject, structureConceptSecurity.Data, accessRight);

        foreach (var conceptRight in structureConceptSecurity.RightsStorable)
        {
            var rightAccessRight = new Right(true, true, false);
            AccessControlManager.SetRight(subject, conceptRight.Data, rightAccessRight);
        }
    }

    /// <summary>
    /// The item's data gets the read and read-write flags. A catalog's root-nodes member gets the
    /// same flags. A group's child-elements member gets read plus the creating-deleting flag as its
    /// write flag. For example, with read true, readWrite false and creatingDeleting true, the item
    /// gets a Right of (true, false, false) and the child member gets (true, true, false). The
    /// multicataloged member follows the child member when it is named. A property owner gets a
    /// source-link right tagged with the item id, using the item-level flags.
    /// </summary>
    private void ApplyStructureRight(ISecurityAccessSubject? subject, bool read, bool readWrite, bool creatingDeleting)
    {
        var accessRight = new Right(read, readWrite, false);
        AccessControlManager.SetRight(subject!, StructureItem!.Data!, accessRight);

        if(StructureItem is ICatalogWithSecurity catalog)
        {
            var accessMemberRight = new Right(read, readWrite, false);
            AccessControlManager.SetMemberRight(subject!, catalog.Data!, catalog.RootNodesMemberName, accessMemberRight);
        }

        if (StructureItem is IGroupWithSecurity groupWithSecurity)
        {
            var accessMemberRight = new Right(read, creatingDeleting, false);
            AccessControlManager.SetMemberRight(
                subject!,
                groupWithSecurity.Data!,
                groupWithSecurity.ChildSecuritableElementsMemberName,
                accessMemberRight);

            if (groupWithSecurity.MulticatalogedElementMemberName is not null)
            {
                AccessControlManager.SetMemberRight(
                    subject!,
                    groupWithSecurity.Data!,
                    groupWithSecurity.MulticatalogedElementMemberName,
                    accessMemberRight);
            }

            if (groupWithSecurity is IPropertyOwner propertyOwner)
            {
                AccessControlManager.SetSourceLinkRight(
                    CatalogNodeSecurityTag,
                    (IAccessControlSubject?)subject,
                    propertyOwner.Data!,
                    accessRight);
            }
        }
    }

    /// <summary>
    /// Lets each group right recompute its flags from its parent before rights are rebuilt.
    /// </summary>
    private void UpdateRightsSeverity()
    {
        foreach (var right in Rights)
        {
            if (right is IGroupRight groupRight)
                groupRight.OnParentRightChanged();
        }
    }

    /// <summary>
    /// Removes entries only on the record's data and the item's data; entries on concept securities
    /// and stored right objects are left untouched.
    /// </summary>
    private void ClearAllRights()
    {
        if (RealSecurityStorable is not null)
        {
            AccessControlManager.RemoveAllRights(RealSecurityStorable.Data!);
        }
        AccessControlManager.RemoveAllRights(StructureItem!.Data!);
    }

    #endregion

    /// <summary>
    /// Subscribes the two strongly held scalar members up front so that they track changes before
    /// their first read.
    /// </summary>
    public void SignAllDerived()
    {
        RealSecurityStorableMember.SubscribeValue();
        WriteAccessMember.SubscribeValue();
    }

    /// <summary>
    /// Emitted once per node in the recursive operations, after that node's subtree has been
    /// handled.
    /// </summary>
    private void EmitAsyncOperationItemProcessedEvent()
    {
        var anEvent = new AsyncOperationItemProcessedEvent();
        EmitEvent(anEvent);
    }

    #region ISubscriptionMember

    /// <summary>
    /// Emission cannot be switched off: the getter returns true and the setter discards its value.
    /// </summary>
    public bool CanEmit
    {
        get => true;
        set { }
    }

    public IEnumerable<ISubscriber>? Subscribers { get; set; }

    /// <summary>
    /// Forwards the event when a subscriptions manager exists. When the event reports a change to
    /// the Undefined state, all subscribers are detached from this object afterwards.
    /// </summary>
    public void EmitEvent(Event anEvent)
    {
        SubscriptionsManager?.EmitEvent(this, anEvent);

        if (anEvent is StateChangedEvent stateEvent && stateEvent.NewState == ObjectState.Undefined)
            this.UnSubscribeAllSubscribers();
    }
    #endregion
}
