/*
 * Wraps an IPositionData record as a model object, so that reads and writes of name, code,
 * external id and department go straight to the data and Description passes through the RTF tool
 * before storage. Department is rebuilt by the registry's object factory on each read. The Users
 * and Roles collections are created lazily through the members factory and kept only by weak
 * reference. Add and remove calls forward to the data object, and user changes are refused for
 * permanent users. Data member changes come back through ProcessMemberChangedEvent and are raised
 * as property-change notifications.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model;

public class Position : ModelObject, IPosition
{
    private readonly ISecurityModelRegistry _registry;
    private readonly IRtfTools _rtfTools;

    public Position(IPositionData data, ISecurityModelRegistry registry,
        ISubscriptionsManager subscriptionsManager, IRtfTools rtfTools)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
        _rtfTools = rtfTools;
    }

    #region Private attributes

    /// <summary>
    /// Held weakly and passed by ref to the members factory, which can fill or replace the field on
    /// each Users or Roles read; once nothing else holds the member, it may be collected and built
    /// again on a later read.
    /// </summary>
    private WeakReference<IStoredCollectionMember<IRole>> _rolesMember;
    private WeakReference<IStoredCollectionMember<IUser>> _usersMember;

    #endregion

    #region Private properties

    private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

    #endregion

    #region Public properties

    public new IPositionData Data => (IPositionData)base.Data;

    public string Name
    {
        get => Data.Name;
        set => Data.Name = value;
    }

    public string Code
    {
        get => Data.Code;
        set => Data.Code = value;
    }

    public string Description
    {
        get => Data.Description;
        set => Data.Description = _rtfTools.ToRtf(value);
    }

    /// <summary>
    /// Not cached here: each read calls the factory again with the current Data.Department.
    /// </summary>
    public IDepartment Department => _registry.ModelObjectsFactory.CreateDepartment(Data.Department);

    public IModelCollection<IUser> Users =>
        MembersFactory.EnsureStoredCollectionMember(ref _usersMember, Data.Users, this, nameof(Users)).Collection;

    public IModelCollection<IRole> Roles =>
        MembersFactory.EnsureStoredCollectionMember(ref _rolesMember, Data.Roles, this, nameof(Roles)).Collection;

    #endregion

    #region Public methods

    public void AddRole(IRole role)
    {
        Data.EnsureRoleRoles(role.Data);
    }

    public bool RemoveRole(IRole role)
    {
        return Data.RemoveRoleRoles(role.Data);
    }

    public void AddUser(IUser user)
    {
        // Permanent users are rejected before the data is touched, so a throw leaves the
        // position's user set unchanged.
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

    /// <summary>
    /// Uses static object.Equals, so a null target compared with a null department counts as equal
    /// and yields false; MoveTo does not call this test, so callers must make it themselves.
    /// </summary>
    public bool CanMoveTo(IDepartment targetDepartment)
    {
        return !Equals(targetDepartment, Department);
    }

    public void MoveTo(IDepartment department)
    {
        Data.Department = department.Data;
    }

    #endregion

    #region Overrides of ModelObject

    public void Delete()
    {
        Data.PrivateDelete();
    }

    #endregion

    #region Implementation of IHavingSiblings

    public IEnumerable<ICodeableApiObject> Siblings => _registry.AllPositions;

    #endregion

    #region Implementation of ISecurityElement

    ISecurityElementData ISecurityElement.Data => Data;

    public ISecurityManager SecurityManager => _registry.SecurityManager;

    #endregion

    #region Overrides of ModelObject

    /// <summary>
    /// Base handling runs first, then only the listed data member names are raised again as
    /// property changes under the same name; other names, such as Users or Roles, get only the base
    /// handling.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            case nameof(Department):
                OnPropertyChanged(nameof(Department));
                break;
            case nameof(Name):
                OnPropertyChanged(nameof(Name));
                break;
            case nameof(Description):
                OnPropertyChanged(nameof(Description));
                break;
            case nameof(Code):
                OnPropertyChanged(nameof(Code));
                break;
            case nameof(ExternalId):
                OnPropertyChanged(nameof(ExternalId));
                break;
        }
    }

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
}
