/*
 * Contract for a stored user account in the security model. It combines the access-subject,
 * codification, notification-owner and persistent-subscriber contracts with profile fields and
 * with role and position collections. Options gives the per-user settings, whose own User property
 * leads back to a user. FullName, DisplayName and ShortDisplayName have no setters.
 */
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model;

public interface IUser : ISecurityAccessSubject, ICodeableApiObject, IStoreable,
    IAbleToDie, IHavingSiblings, IAbleToHaveDescription, IAbleToHaveExternalId,
    IAbleToHaveConflict, IInNeedToCompleteCreate, INotificationOwner, IPersistentSubscriber
{
    IUserData Data { get; }

    IModelCollection<IRole> Roles { get; }

    IModelCollection<IPosition> Positions { get; }

    string Login { get; set; }

    string LastName { get; set; }

    string FirstName { get; set; }

    string Patronymic { get; set; }

    bool IsAdministrator { get; set; }

    string AdditionalInfo { get; set; }

    string Email { get; set; }

    /// <summary>
    /// PasswordAlgorithm, PasswordHash, PasswordIterationsCount and PasswordSalt are the parts of
    /// one stored password. Changing one of them alone leaves a set of values that no longer belong
    /// together.
    /// </summary>
    int PasswordAlgorithm { get; set; }

    byte[] PasswordHash { get; set; }

    int PasswordIterationsCount { get; set; }

    byte[] PasswordSalt { get; set; }

    string Phone { get; set; }

    byte[] Photo { get; set; }

    string Web { get; set; }

    string Im { get; set; }

    bool IsWindowsAutorization { get; }

    string FullName { get; }

    string DisplayName { get; }

    string ShortDisplayName { get; }

    IUserOptions Options { get; }

    bool HasPhoto { get; }

    bool IsCurrent { get; }

    UserStatus Status { get; set; }

    /// <summary>
    /// AllRoles is a separate read-only collection from Roles, so code that needs one of them must
    /// not assume it gets the other.
    /// </summary>
    IModelCollection<IRole> AllRoles { get; }

    void RestorePasswordFromSqlServer();

    void SetPassword(PasswordHash passwordHash);

    void Delete();
}
