/*
 * Declares user account management. It covers lookups by uid or by int id and type, creation from
 * login and password, profile update, deletion, password change, paged listing by filter, photos
 * stored as raw bytes, and role and position assignment.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IUserRepository: IRepository<IUser>
{
    Task<IUser> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    Task<IUser> GetByIdAsync(int userId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);

    Task<IUser> CreateAsync(string login, string password, CancellationToken cancellationToken = default);

    /// <summary>
    /// Each profile field is a separate string argument, while isAdministrator is a nullable bool,
    /// so the call can carry no value for that flag.
    /// </summary>
    Task<IUser> UpdateAsync(IIdentifiableObject identifier, string firstName, string patronymic, string lastName, string email, string im, string phone, string additionalInfo, string web, bool? isAdministrator, CancellationToken cancellationToken = default);

    Task DeleteAsync(int userId, CancellationToken cancellationToken = default);

    Task ChangePasswordAsync(IIdentifiableObject identifier, string password, CancellationToken cancellationToken = default);

    Task<IPaginatedList<IUserBaseInfo>> GetAllAsync(string filterString, int pageNumber, int pageSize, CancellationToken cancellationToken = default);

    /// <summary>
    /// The photo travels as a raw byte array in both directions; nothing in these signatures names
    /// an image format or size limit.
    /// </summary>
    Task SetPhotoAsync(int userId, byte[] fileBody, CancellationToken cancellationToken = default);

    Task<byte[]> GetPhotoAsync(int userId, CancellationToken cancellationToken = default);

    Task RemovePhotoAsync(int userId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Adding a role or position takes identifiable objects, while the matching removals take plain
    /// int ids for the user and the role or position.
    /// </summary>
    Task AddRoleAsync(IIdentifiableObject identifier, IIdentifiableObject roleIdentifier, CancellationToken cancellationToken = default);

    Task RemoveRoleAsync(int userId, int roleId, CancellationToken cancellationToken = default);

    Task AddPositionAsync(IIdentifiableObject identifier, IIdentifiableObject roleIdentifier, CancellationToken cancellationToken = default);

    Task RemovePositionAsync(int userId, int positionId, CancellationToken cancellationToken = default);
}
