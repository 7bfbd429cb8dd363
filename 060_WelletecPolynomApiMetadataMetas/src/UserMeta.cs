using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Пользователь".
/// </summary>
public class UserMeta : SecurityAccessSubjectMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Пользователь" ("User").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    /// <param name="intfDeleteableApiObjectMeta">Интерфейс для аннотирования объекта, для которого возможно удаление.</param>
    /// <param name="intfToastOwnerMeta">Интерфейс для аннотирования объекта, который может быть владельцем сообщений.</param>
    /// <param name="intfAbleToHaveIdMeta">Интерфейс для аннотирования объекта, который может иметь идентификатор, заданный в художественном представлении.</param>
    /// <param name="intfAbleToHaveDescriptionMeta">Интерфейс для аннотирования объекта, который может иметь описание, заданное в художественном представлении.</param>
    /// <param name="intfCodeableApiObjectMeta">Интерфейс для аннотирования объекта, который имеет код, заданный в системе.</param>
    /// <param name="intfAbleToHaveExternalIdMeta">Интерфейс для аннотирования объекта, который может иметь идентификатор, заданный во внешней системе.</param>
    public UserMeta(
        ObjectType objectType, 
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, 
        IntfToastOwnerMeta intfToastOwnerMeta, 
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, 
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, 
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, 
        IntfAbleToHaveExternalIdMeta intfAbleToHaveExternalIdMeta
        ) : 
        base
        (
            objectType, 
            intfAbleToHaveIdMeta, 
            intfAbleToHaveDescriptionMeta, 
            intfCodeableApiObjectMeta,
            intfAbleToHaveExternalIdMeta
        )
    {
        // The deletable and message-owner interfaces are registered here; the Id, description,
        // code and external Id interfaces are handed to the base class instead.
        RegisterInterface(intfDeleteableApiObjectMeta);
        RegisterInterface(intfToastOwnerMeta);
        FirstName = RegisterAttributeMeta(nameof(FirstName));
        Patronymic = RegisterAttributeMeta(nameof(Patronymic));
        LastName = RegisterAttributeMeta(nameof(LastName));
        IsAdministrator = RegisterAttributeMeta(nameof(IsAdministrator));
        Email = RegisterAttributeMeta(nameof(Email));
        FullName = RegisterAttributeMeta(nameof(FullName));
        // DisplayName and ShortDisplayName are registered as derived attributes, unlike the stored
        // name parts above them.
        DisplayName = RegisterAttributeMeta(nameof(DisplayName), MemberTypes.DerivedAttribute);
        ShortDisplayName = RegisterAttributeMeta(nameof(ShortDisplayName), MemberTypes.DerivedAttribute);
        Im = RegisterAttributeMeta(nameof(Im));
        Login = RegisterAttributeMeta(nameof(Login));
        // Only this attribute carries the Undefined flag in this type.
        IsWindowsAutorization = RegisterAttributeMeta(nameof(IsWindowsAutorization), MemberTypes.Attribute | MemberTypes.Undefined);
        Phone = RegisterAttributeMeta(nameof(Phone));
        Photo = RegisterAttributeMeta(nameof(Photo));
        HasPhoto = RegisterAttributeMeta(nameof(HasPhoto));
        AdditionalInfo = RegisterAttributeMeta(nameof(AdditionalInfo));
        Web = RegisterAttributeMeta(nameof(Web));
        // Options is a role that points to a separate settings object, not a value stored on the
        // user.
        Options = RegisterAttributeMeta(nameof(Options), MemberTypes.Role);
        // Roles and AllRoles are separate collections, so a client can read either set on its own.
        Roles = RegisterCollectionMeta(nameof(Roles));
        AllRoles = RegisterCollectionMeta(nameof(AllRoles));
        Positions = RegisterCollectionMeta(nameof(Positions));
        Status = RegisterAttributeMeta(nameof(Status));
        // Role changes, password restore and password set are marked Unsafe; position changes are
        // not.
        AddRoleByRole = RegisterOperationMeta(nameof(AddRoleByRole), OperationOptions.Unsafe);
        RemoveRoleByRole = RegisterOperationMeta(nameof(RemoveRoleByRole), OperationOptions.Unsafe);
        AddPositionByPosition = RegisterOperationMeta(nameof(AddPositionByPosition), OperationOptions.None);
        RemovePositionByPosition = RegisterOperationMeta(nameof(RemovePositionByPosition), OperationOptions.None);
        // The name names SQL Server as the password source; nothing else here shows how the
        // restore works.
        RestorePasswordFromSqlServer = RegisterOperationMeta(nameof(RestorePasswordFromSqlServer), OperationOptions.Unsafe);
        SetPasswordByPassword = RegisterOperationMeta(nameof(SetPasswordByPassword), OperationOptions.Unsafe);
    }

    /// <summary>
    /// Имя.
    /// </summary>
    public AttributeMeta FirstName { get; }
    public AttributeMeta Patronymic { get; }
    public AttributeMeta LastName { get; }
    public AttributeMeta IsAdministrator { get; }
    public AttributeMeta Email { get; }
    /// <summary>
    /// ФИО.
    /// </summary>
    public AttributeMeta FullName { get; }
    public AttributeMeta DisplayName { get; }
    public AttributeMeta ShortDisplayName { get; }
    public AttributeMeta Im { get; }
    /// <summary>
    /// Логин.
    /// </summary>
    public AttributeMeta Login { get; }
    public AttributeMeta IsWindowsAutorization { get; }
    public AttributeMeta Phone { get; }
    public AttributeMeta Photo { get; }
    public AttributeMeta HasPhoto { get; }
    public AttributeMeta AdditionalInfo { get; }
    public AttributeMeta Web { get; }
    public AttributeMeta Options { get; }
    /// <summary>
    /// Роли.
    /// </summary>
    public CollectionMeta Roles { get; }
    /// <summary>
    /// Все роли.
    /// </summary>
    public CollectionMeta AllRoles { get; }
    /// <summary>
    /// Должности.
    /// </summary>
    public CollectionMeta Positions { get; }
    /// <summary>
    /// Состояние.
    /// </summary>
    public AttributeMeta Status { get; }
    public OperationMeta AddRoleByRole { get; }
    public OperationMeta RemoveRoleByRole { get; }
    public OperationMeta AddPositionByPosition { get; }
    public OperationMeta RemovePositionByPosition { get; }
    public OperationMeta RestorePasswordFromSqlServer { get; }
    public OperationMeta SetPasswordByPassword { get; }
}
