/*
 * Stores the security settings of a group node: its rights, concept security data and security
 * concepts, each exposed as a lazily created stored collection held by weak reference.
 * Parent-right lookups walk from this group's structure security up the ParentSecurity chain. At
 * each level the first right with an equal subject that passes a filter wins. Changing the secured
 * node, and CompleteCreate, trigger a recalculation of all rights on the structure security; right
 * changes are forwarded to it as well.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

public class GroupSecurityStorable : ModelObject, IGroupSecurityStorable
{
    #region Fields

    private readonly IMembersFactory _collectionWrappersFactory;

    private readonly IPropertiesModelRegistry _registry;

    #endregion

    #region Members

    private WeakReference<IStoredCollectionMember<IStructureConceptSecurity>>? _conceptSecurityDataMember;

    private WeakReference<IStoredCollectionMember<IStructureRightStorable>>? _rightsMember;

    private WeakReference<IStoredCollectionMember<IConcept>>? _securityConceptMember;

    #endregion

    public GroupSecurityStorable(IGroupSecurityStorableData data, IPropertiesModelRegistry registry, ISubscriptionsManager? subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;

        _collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
    }

    private IGroupWithSecurity GroupWithSecurity
    {
        get => (IGroupWithSecurity)_registry.ModelObjectsFactory.Create(Data.SecuritableCatalogNode);
        set
        {
            // Old and new wrappers are compared after the write, so reassigning the same node does
            // not recalculate rights.
            var oldGroup = GroupWithSecurity;

            Data.SecuritableCatalogNode = value?.Data;

            var newGroup = GroupWithSecurity;

            if (oldGroup != newGroup)
            {
                StructureSecurity.RecalculateAllRights();
            }
        }
    }

    new public IGroupSecurityStorableData Data => (IGroupSecurityStorableData)base.Data;

    #region IGroupSecurityStorable

    IStructureSecurityData IStructureSecurityStorable.Data => Data;

    /// <summary>
    /// The search starts at this group's own level and excludes only the given right itself. The
    /// result can be another right on the same level with the same subject, or one found further
    /// up.
    /// </summary>
    public IStructureRightStorable? GetParentRightByRight(IStructureRightStorable right)
    {
        var subject = right.Subject;

        return GetParentRightBySecuritySubjectAndProcessParentsRightsCollections(subject,
            processParentRightsCollectionAction: null,
            structureRight => right != structureRight);
    }

    public IStructureRightStorable? GetParentRightBySecuritySubject(ISecurityAccessSubject subject)
    {
        // The empty action and always-true filter make this return the first right for the subject
        // at any level, this group's own level included.
        return GetParentRightBySecuritySubjectAndProcessParentsRightsCollections(subject,
            processParentRightsCollectionAction: rights =>
            {
            },
            right => true);
    }

    /// <summary>
    /// Collects every rights collection visited until a right for the subject is found that belongs
    /// to another security storable. The collection at the matching level is included because it is
    /// added before its items are checked. Here the result is always a list, empty only if there is
    /// no structure security.
    /// </summary>
    public IList<IPublisher>? SubscribeParentRightInnerBySecuritySubject(IRole structureRightSubject)
    {
        var list = new List<IPublisher>();

        _ = GetParentRightBySecuritySubjectAndProcessParentsRightsCollections(structureRightSubject,
            processParentRightsCollectionAction: list.Add,
            predicate: right => right.SecurityStorable != this);

        return list; 
    }

    public IModelCollection<IStructureConceptSecurity> ConceptSecurityData => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _conceptSecurityDataMember, Data.StructureConceptSecurityData, this, nameof(ConceptSecurityData)).Collection;

    public IStructureSecurity StructureSecurity => GroupWithSecurity.Security;

    public IModelCollection<IStructureRightStorable> Rights => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _rightsMember, Data.Rights, this, nameof(Rights)).Collection;

    public IModelCollection<IConcept> SecurityConcept => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _securityConceptMember, Data.SecurityConcept, this, nameof(SecurityConcept)).Collection;

    public IStructureConceptSecurity EnsureRoleSecurityConcept(IConcept obj)
    {
        return _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateConceptSecurity(Data.EnsureRoleSecurityConcept(obj?.Data));
    }
    public IStructureConceptSecurity GetRoleSecurityConcept(IConcept obj)
    {
        return _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateConceptSecurity(Data.GetRoleSecurityConcept(obj?.Data));
    }

    public bool RemoveRoleSecurityConcept(IConcept obj)
    {
        return Data.RemoveRoleSecurityConcept(obj?.Data);
    }

    public IStructureItemWithSecurity SecurityObject => GroupWithSecurity;

    public void CompleteCreate()
    {
        CompleteCreateInner();
    }

    /// <summary>
    /// Returns the existing right for the subject if there is one, so repeated calls do not
    /// duplicate rights. Otherwise it creates a new right linked to the first matching right found
    /// by the chain walk, or to null if none is found.
    /// </summary>
    public IStructureRightStorable AddRight(ISecurityAccessSubject subject)
    {
        var right = Rights.FirstOrDefault(right => Equals(right.Subject, subject));

        if (right is null)
        {
            var parentRight = GetParentRightBySecuritySubject(subject);

            return _registry.CatalogizationPackageRegistry.CreateSecuritableCatalogNodeRight(subject, this, parentRight);
        }

        return right;
    }

    public void RemoveRight(ISecurityAccessSubject subject)
    {
        // Only the first right with an equal subject is deleted; with no match this does nothing.
        var groupRight = (IGroupRightStorable?)Rights.FirstOrDefault(right => Equals(right.Subject, subject));

        groupRight?.Delete();
    }

    public void ChangedRight(IStructureRightStorable changedRight)
    {
        StructureSecurity.ChangedRight(changedRight);
    }

    public void Delete()
    {
        Data.PrivateDelete();
    }

    /// <summary>
    /// Walks up from this group's security. At each level the optional action sees the rights
    /// collection before it is searched. The first right whose subject is Equal and that passes the
    /// optional predicate ends the walk. Null is returned once ParentSecurity runs out.
    /// </summary>
    private IStructureRightStorable? GetParentRightBySecuritySubjectAndProcessParentsRightsCollections(ISecurityAccessSubject subject,
        Action<IModelCollection<IStructureRightStorable>>? processParentRightsCollectionAction = null,
        Func<IStructureRightStorable, bool>? predicate = null)
    {
        var security = StructureSecurity;

        while (security is not null)
        {
            processParentRightsCollectionAction?.Invoke(security.RightsStorable);

            foreach (var structureRight in security.RightsStorable)
            {
                if (Equals(structureRight.Subject, subject))
                {
                    if (predicate is null || predicate(structureRight))
                    {
                        return structureRight;
                    }
                }
            }

            security = security.ParentSecurity;
        }

        return null;
    }

    #endregion

    #region ModelObject

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        // The stored member name differs from the wrapper property, so the change is re-raised
        // under the GroupWithSecurity name.
        if(memberName == "SecuritableCatalogNode")
        {
            OnPropertyChanged(nameof(GroupWithSecurity));
        }
    }

    #endregion

    private void CompleteCreateInner()
    {
        StructureSecurity.RecalculateAllRights();
    }

}
