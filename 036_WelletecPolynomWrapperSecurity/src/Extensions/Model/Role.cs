/*
 * Wraps an IRoleData record as a model object for a role, forwarding name, code, description,
 * external id and user add or remove to the data, and refusing changes for permanent users.
 * Besides the stored Users and Positions collections, it exposes AllUsers, a calculated
 * collection. DeriveAllUsers builds the users the role holds directly or through any of its
 * positions, and SubscribeAllUsers names the publishers whose changes should rebuild it.
 * CompleteCreate hands the new role to every creation awaiter the registry returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model;

public class Role : ModelObject, IRole
{
    private readonly ISecurityModelRegistry _registry;
    private readonly IRtfTools _rtfTools;

    public Role(IRoleData data, ISecurityModelRegistry registry, ISubscriptionsManager subscriptionsManager,
        IRtfTools rtfTools)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
        _rtfTools = rtfTools;
    }

    #region Private attributes

    /// <summary>
    /// The calculated member is kept by weak reference like the stored ones, and it is passed by
    /// ref so the factory can fill or replace it; the factory receives the derive and subscribe
    /// delegates used to build and refresh it.
    /// </summary>
    private WeakReference<ICalculatedCollectionMember<IUser>> _allUsersMember;
    private WeakReference<IStoredCollectionMember<IPosition>> _positionsMember;
    private WeakReference<IStoredCollectionMember<IUser>> _usersMember;

    #endregion

    #region Private properties

    private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

    #endregion

    #region Public properties

    public new IRoleData Data => (IRoleData)base.Data;

    public string Name
    {
        get => Data.Name;
        set => Data.Name = value;
    }

    public IModelCollection<IUser> Users =>
        MembersFactory.EnsureStoredCollectionMember(ref _usersMember, Data.Users, this, nameof(Users)).Collection;

    public IModelCollection<IPosition> Positions =>
        MembersFactory.EnsureStoredCollectionMember(ref _positionsMember, Data.Positions, this, nameof(Positions))
            .Collection;

    public IModelCollection<IUser> AllUsers =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _allUsersMember, this, DeriveAllUsers, SubscribeAllUsers,
            nameof(AllUsers)).Collection;

    #endregion

    #region Public methods

    public void AddUser(IUser user)
    {
        // Checked before any data change, so a permanent user leaves the role untouched and the
        // caller gets ChangePermanentObjectException.
        if (user.StorageType == CoreObjectStorageType.Permanent)
        {
            throw new ChangePermanentObjectException();
        }

        Data.EnsureRoleUsers(user.Data);
    }

    public bool RemoveUser(IUser user)
    {
        if (user.StorageType == CoreObjectStorageType.Permanent)
        {
            throw new ChangePermanentObjectException();
        }

        return Data.RemoveRoleUsers(user.Data);
    }

    #endregion

    #region Implementation of IStoreable

    public void CompleteCreate()
    {
        // Each awaiter the registry yields gets CreatedNewRole with this instance, in enumeration
        // order; an exception from one awaiter stops the loop, and the awaiters after it are not
        // notified.
        foreach (var awaiter in _registry.GetAllAwaiterOfRoleCreationEvent())
        {
            awaiter.CreatedNewRole(this);
        }
    }

    #endregion

    #region Implementation of IAbleToHaveChangeableName

    public string Code
    {
        get => Data.Code;
        set => Data.Code = value;
    }

    public string Description
    {
        get => Data.Description;
        // Stored as RTF, so the getter returns the stored RTF, not the plain text assigned.
        set => Data.Description = _rtfTools.ToRtf(value);
    }

    #endregion

    #region Overrides of ModelObject

    public void Delete()
    {
        Data.PrivateDelete();
    }

    #endregion

    #region Implementation of IAccessControlSubject<out ISecurityAccessSubjectData>

    ISecurityAccessSubjectData ISecurityAccessSubject.Data => Data;

    #endregion

    #region Implementation of IHavingSiblings

    public IEnumerable<ICodeableApiObject> Siblings => _registry.AllRoles;

    #endregion

    #region Implementation of IAccessControlSubject<out ISecurityElementData>

    ISecurityElementData ISecurityElement.Data => Data;

    public ISecurityManager SecurityManager => _registry.SecurityManager;

    #endregion

    #region Implementation of IAbleToHaveId

    public Guid Id => Data.Id;

    #endregion

    #region Implementation of IAbleToHaveExternalId

    public Guid ExternalId
    {
        get => Data.ExternalId;
        set => Data.ExternalId = value;
    }

    IAbleToHaveExternalIdData IAbleToHaveExternalId.Data => Data;

    #endregion

    #region Private methods

    /// <summary>
    /// Lists what AllUsers depends on: the direct Users and Positions collections, each position's
    /// Users, and a FullName proxy for each current user, because DeriveAllUsers sorts by that
    /// name. With one position and users A and B, the list has five entries: Users, Positions, that
    /// position's Users and two proxies. The list reflects the collections as they are at the time
    /// of the call.
    /// </summary>
    private IList<IPublisher> SubscribeAllUsers()
    {
        var publishers = new List<IPublisher>(new IPublisher[] { Users, Positions });
        publishers.AddRange(Positions.Select(position => position.Users));
        publishers.AddRange(GetAllUsersRawCollection().Select(user =>
            new MemberProxy(user, nameof(IUser.FullName), default)));
        return publishers;
    }

    #endregion

    #region Overrides of ModelObject

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            case nameof(Name):
                OnPropertyChanged(nameof(Name));
                break;
            case nameof(Code):
                OnPropertyChanged(nameof(Code));
                break;
            case nameof(Description):
                OnPropertyChanged(nameof(Description));
                break;
            case nameof(ExternalId):
                OnPropertyChanged(nameof(ExternalId));
                break;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// The set is built right away, but OrderBy is deferred, so the FullName sort runs each time
    /// the returned sequence is enumerated.
    /// </summary>
    private IEnumerable<IUser> DeriveAllUsers()
    {
        return GetAllUsersRawCollection().OrderBy(user => user.FullName);
    }

    private IEnumerable<IUser> GetAllUsersRawCollection()
    {
        // The set drops duplicates, so a user assigned directly and also through a position
        // appears only once; for example, direct users {A} and position users {A, B} give {A, B}.
        var users = new HashSet<IUser>();
        foreach (var user in Users)
        {
            users.Add(user);
        }

        foreach (var position in Positions)
        {
            foreach (var user in position.Users)
            {
                users.Add(user);
            }
        }

        return users;
    }

    #endregion
}
