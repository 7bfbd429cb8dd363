/*
 * Describes the security manager object type. After registering the department-owner interface,
 * the constructor registers four attributes, five All collections (users, roles, positions,
 * departments, permissions) and fourteen operations that create, import and look up users, roles,
 * departments, positions and permissions. Every operation here is registered with
 * OperationOptions.None. Each descriptor is stored in a get-only property, which only the
 * constructor can assign. Operation names spell out their parameters, and the registered string is
 * passed separately from the property name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class SecurityManagerMeta : ApiObjectMeta
{
    public SecurityManagerMeta(ObjectType objectType, IntfDepartmentOwnerMeta intfDepartmentOwnerMeta) : base(objectType)
    {
        // The department-owner interface is registered before any of this type's own members,
        // right after ApiObjectMeta's constructor has run.
        this.RegisterInterface(intfDepartmentOwnerMeta);

        // CurrentUser and SelectedRole are the two members registered with MemberTypes.Role, while
        // ExternalAuthorization is a plain attribute.
        CurrentUser = RegisterAttributeMeta("CurrentUser", MemberTypes.Role);
        AllUsers = RegisterCollectionMeta("AllUsers");
        AllRoles = RegisterCollectionMeta("AllRoles");
        AllPositions = RegisterCollectionMeta("AllPositions");
        AllDepartments = RegisterCollectionMeta("AllDepartments");
        AllPermissions = RegisterCollectionMeta("AllPermissions");
        // This is the only DerivedAttribute in this type.
        CurrentUserCanEditGlobalStructure = RegisterAttributeMeta("CurrentUserCanEditGlobalStructure", MemberTypes.DerivedAttribute);
        SelectedRole = RegisterAttributeMeta("SelectedRole", MemberTypes.Role);
        ExternalAuthorization = RegisterAttributeMeta("ExternalAuthorization", MemberTypes.Attribute);
        CreateDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndSuperDepartmentAndId = RegisterOperationMeta("CreateDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndSuperDepartmentAndId", OperationOptions.None);
        CreateRoleByNameAndDescriptionAndId = RegisterOperationMeta("CreateRoleByNameAndDescriptionAndId", OperationOptions.None);
        // Three user-creation operations follow, distinguished by the parameters their names list:
        // password plus IsWindowsAuthorization, the domain variant without a password, and hash,
        // salt, algorithm code and iterations count.
        CreateUserByLoginAndPasswordAndIsWindowsAuthorizationAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId = RegisterOperationMeta("CreateUserByLoginAndPasswordAndIsWindowsAuthorizationAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId", OperationOptions.None);
        CreateDomainUserByLoginAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId = RegisterOperationMeta("CreateDomainUserByLoginAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId", OperationOptions.None);
        CreateUserByLoginAndHashAndSaltAndAlgorithmCodeAndIterationsCountAndId = RegisterOperationMeta("CreateUserByLoginAndHashAndSaltAndAlgorithmCodeAndIterationsCountAndId", OperationOptions.None);
        // ImportUserFromDbByLoginAndId is registered separately from the create operations, with
        // the same None options.
        ImportUserFromDbByLoginAndId = RegisterOperationMeta("ImportUserFromDbByLoginAndId", OperationOptions.None);
        CreatePermissionByNameAndCodeAndDescriptionAndId = RegisterOperationMeta("CreatePermissionByNameAndCodeAndDescriptionAndId", OperationOptions.None);
        // The lookup operations start here: a general one by id for any security access subject,
        // then typed lookups for users by login or id, and for roles, departments and positions.
        GetSecurityAccessSubjectById = RegisterOperationMeta("GetSecurityAccessSubjectById", OperationOptions.None);
        GetUserByLogin = RegisterOperationMeta("GetUserByLogin", OperationOptions.None);
        GetUserByUserId = RegisterOperationMeta("GetUserByUserId", OperationOptions.None);
        GetRoleByRoleId = RegisterOperationMeta("GetRoleByRoleId", OperationOptions.None);
        GetDepartmentByDepartmentId = RegisterOperationMeta("GetDepartmentByDepartmentId", OperationOptions.None);
        GetPositionByPositionId = RegisterOperationMeta("GetPositionByPositionId", OperationOptions.None);
        // GetUserAccountsByUserAccount is the last registration in this constructor.
        GetUserAccountsByUserAccount = RegisterOperationMeta("GetUserAccountsByUserAccount", OperationOptions.None);
    }
    public AttributeMeta CurrentUser { get; }
    public CollectionMeta AllUsers { get; }
    public CollectionMeta AllRoles { get; }
    public CollectionMeta AllPositions { get; }
    public CollectionMeta AllDepartments { get; }
    public CollectionMeta AllPermissions { get; }
    public AttributeMeta CurrentUserCanEditGlobalStructure { get; }
    public AttributeMeta SelectedRole { get; }
    public AttributeMeta ExternalAuthorization { get; }
    public OperationMeta CreateDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndSuperDepartmentAndId { get; }
    public OperationMeta CreateRoleByNameAndDescriptionAndId { get; }
    public OperationMeta CreateUserByLoginAndPasswordAndIsWindowsAuthorizationAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId { get; }
    public OperationMeta CreateDomainUserByLoginAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId { get; }
    public OperationMeta CreateUserByLoginAndHashAndSaltAndAlgorithmCodeAndIterationsCountAndId { get; }
    public OperationMeta ImportUserFromDbByLoginAndId { get; }
    public OperationMeta CreatePermissionByNameAndCodeAndDescriptionAndId { get; }
    public OperationMeta GetSecurityAccessSubjectById { get; }
    public OperationMeta GetUserByLogin { get; }
    public OperationMeta GetUserByUserId { get; }
    public OperationMeta GetRoleByRoleId { get; }
    public OperationMeta GetDepartmentByDepartmentId { get; }
    public OperationMeta GetPositionByPositionId { get; }
    public OperationMeta GetUserAccountsByUserAccount { get; }
}
