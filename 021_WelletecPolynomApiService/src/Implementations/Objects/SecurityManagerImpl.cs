using System;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Tools.User;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Server-side adapter for the session's security manager: the current user, the users, roles,
/// positions, departments and permissions, and the operations that create and find them. Each
/// dispatcher offers the index to the base class first.
/// </summary>
internal class SecurityManagerImpl : ModelObjectImpl, ISecurityManagerImpl
{
    internal SecurityManagerImpl(ObjectManager objectManager, ISecurityManager fullMdmSecurityManager)
        : base(objectManager, Meta.SecurityManager, fullMdmSecurityManager, true)
    {
        SecurityManager = fullMdmSecurityManager;
    }

    public ISecurityManager SecurityManager { get; }

    public IDepartmentOwner DepartmentOwner => SecurityManager;

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.SecurityManager.CreateDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndSuperDepartmentAndId.Match(index))
        {
            var superDepartment = operationImpl.GetParamImpl<IDepartmentImpl>(5);
            superDepartment?.EnsureValidOrNull(nameof(superDepartment));
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.CreateDepartment(
                operationImpl.GetParam<string>(0), operationImpl.GetParam<string>(1), operationImpl.GetParam<string>(2),
                operationImpl.GetParam<string>(3), operationImpl.GetParam<string>(4), superDepartment?.Department,
                operationImpl.GetParam<Guid?>(6))));
        }

        if (Meta.SecurityManager.CreateRoleByNameAndDescriptionAndId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.CreateRole(
                operationImpl.GetParam<string>(0), operationImpl.GetParam<string>(1), operationImpl.GetParam<Guid?>(2))));

        if (Meta.SecurityManager.CreateUserByLoginAndPasswordAndIsWindowsAuthorizationAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.CreateUser(
                operationImpl.GetParam<string>(0), operationImpl.GetParam<string>(1), operationImpl.GetParam<bool>(2),
                operationImpl.GetParam<string>(3), operationImpl.GetParam<string>(4), operationImpl.GetParam<string>(5),
                operationImpl.GetParam<string>(6), operationImpl.GetParam<string>(7), operationImpl.GetParam<string>(8),
                operationImpl.GetParam<byte[]>(9), operationImpl.GetParam<string>(10), operationImpl.GetParam<string>(11),
                operationImpl.GetParam<Guid?>(12))));

        if (Meta.SecurityManager.CreateDomainUserByLoginAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.CreateDomainUser(
                operationImpl.GetParam<string>(0), operationImpl.GetParam<string>(1), operationImpl.GetParam<string>(2),
                operationImpl.GetParam<string>(3), operationImpl.GetParam<string>(4), operationImpl.GetParam<string>(5),
                operationImpl.GetParam<string>(6), operationImpl.GetParam<byte[]>(7), operationImpl.GetParam<string>(8),
                operationImpl.GetParam<string>(9), operationImpl.GetParam<Guid?>(10))));

        if (Meta.SecurityManager.CreateUserByLoginAndHashAndSaltAndAlgorithmCodeAndIterationsCountAndId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.CreateUser(
                operationImpl.GetParam<string>(0), operationImpl.GetParam<byte[]>(1), operationImpl.GetParam<byte[]>(2),
                operationImpl.GetParam<int>(3), operationImpl.GetParam<int>(4), operationImpl.GetParam<Guid?>(5))));

        if (Meta.SecurityManager.ImportUserFromDbByLoginAndId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.ImportUserFromDb(
                operationImpl.GetParam<string>(0), operationImpl.GetParam<Guid?>(1))));

        if (Meta.SecurityManager.CreatePermissionByNameAndCodeAndDescriptionAndId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.CreatePermission(
                operationImpl.GetParam<string>(0), operationImpl.GetParam<string>(1), operationImpl.GetParam<string>(2),
                operationImpl.GetParam<Guid?>(3))));

        if (Meta.SecurityManager.GetSecurityAccessSubjectById.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.GetSecurityAccessSubject(operationImpl.GetParam<string>(0))));

        if (Meta.SecurityManager.GetUserByLogin.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.GetUser(operationImpl.GetParam<string>(0))));

        if (Meta.SecurityManager.GetUserByUserId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.GetUser(operationImpl.GetParam<Guid>(0))));

        if (Meta.SecurityManager.GetRoleByRoleId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.GetRole(operationImpl.GetParam<Guid>(0))));

        if (Meta.SecurityManager.GetDepartmentByDepartmentId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.GetDepartment(operationImpl.GetParam<Guid>(0))));

        if (Meta.SecurityManager.GetPositionByPositionId.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SecurityManager.GetPosition(operationImpl.GetParam<Guid>(0))));

        if (Meta.SecurityManager.GetUserAccountsByUserAccount.Match(index))
            return operationImpl.ReturnResult(SecurityManager.GetUserAccounts(operationImpl.GetParam<UserAccount>(0)).ToArray());

        return false;
    }

    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;
        if (Meta.SecurityManager.AllUsers.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, SecurityManager.AllUsers, collectionId).IsAlive();
        if (Meta.SecurityManager.AllRoles.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, SecurityManager.AllRoles, collectionId).IsAlive();
        if (Meta.SecurityManager.AllPositions.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, SecurityManager.AllPositions, collectionId).IsAlive();
        if (Meta.SecurityManager.AllDepartments.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, SecurityManager.AllDepartments, collectionId).IsAlive();
        if (Meta.SecurityManager.AllPermissions.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, SecurityManager.AllPermissions, collectionId).IsAlive();
        return false;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.SecurityManager.CurrentUser.Match(index))
        {
            value = ObjectManager.GetApiObjectData(SecurityManager.CurrentUser);
            return true;
        }

        if (Meta.SecurityManager.CurrentUserCanEditGlobalStructure.Match(index))
        {
            value = SecurityManager.CurrentUserCanEditGlobalStructure;
            return true;
        }

        if (Meta.SecurityManager.SelectedRole.Match(index))
        {
            value = ObjectManager.GetApiObjectData(SecurityManager.SelectedRole);
            return true;
        }

        if (Meta.SecurityManager.ExternalAuthorization.Match(index))
        {
            value = ObjectManager.GetApiObjectData(SecurityManager.ExternalAuthorization);
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        if (Meta.SecurityManager.SelectedRole.Match(index))
        {
            var newValue = ObjectManager.GetObjectImpl<IRoleImpl>((ApiObjectData)value, true)?.Role;
            if (SecurityManager.SelectedRole != newValue)
                SecurityManager.SelectedRole = newValue;
            return true;
        }

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(ISecurityManager.CurrentUser):
                EnqueuePropertyEvent(Meta.SecurityManager.CurrentUser);
                break;
            case nameof(ISecurityManager.CurrentUserCanEditGlobalStructure):
                EnqueuePropertyEvent(Meta.SecurityManager.CurrentUserCanEditGlobalStructure);
                break;
            case nameof(ISecurityManager.SelectedRole):
                EnqueuePropertyEvent(Meta.SecurityManager.SelectedRole);
                break;
        }
    }
}
