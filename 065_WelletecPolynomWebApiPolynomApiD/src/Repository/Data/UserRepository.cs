/*
 * Reads and changes users through the shared Session: lookup by Guid or numeric identifier,
 * creation, field updates, deletion, password, photo, roles, positions and a paged, filtered
 * listing. Lookups go through Session.Objects.Get with an identifier built by CreateIdentifier,
 * and a missing user, role or position throws the matching DataNotFoundException. Changes are
 * wrapped in Transaction on the same Session, with the lookup inside the transaction so the object
 * found is the one changed. Results are mapped from the API IUser to the web User or UserBaseInfo
 * models with the injected mapper.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;
using IUser = Welletec.Polynom.Api.IUser;
using IRole = Welletec.Polynom.Api.IRole;
using IPosition = Welletec.Polynom.Api.IPosition;
using IWebUser = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IUser;
using IUserBaseInfo = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IUserBaseInfo;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class UserRepository : Repository, IUserDataService
{
    public ILogger<UserRepository> Logger { get; }

    public UserRepository(ILogger<UserRepository> logger, IPolynomApiMapper mapper, ISession session)
        : base(mapper, session)
    {
        Logger = logger;
    }

    /// <summary>
    /// Guid.Parse throws on a null or malformed uid before any lookup, so only a well-formed Guid
    /// reaches Session.Objects. An unknown Guid throws a plain DataNotFoundException rather than
    /// DataNotFoundException.User() as the other lookups do.
    /// </summary>
    public async Task<IWebUser?> GetByUidAsync(string uid, CancellationToken cancellationToken = default) =>
        await Run(
            () =>
            {
                var guid = Guid.Parse(uid);
                var apiUser = Session.Objects.Get<IUser>(guid);

                if (apiUser == null)
                    throw new DataNotFoundException();

                return (IWebUser)Map<IUser, User>(apiUser);
            },
            cancellationToken
        );

    /// <summary>
    /// The identifier is built from the caller's type id cast to int, so the user is addressed
    /// under whatever type the caller gives. A miss throws DataNotFoundException.User().
    /// </summary>
    public async Task<IWebUser?> GetByIdAsync(int userId, Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType typeId, CancellationToken cancellationToken = default) =>
        await Task.Run(
            () =>
            {
                var apiUser =
                    Session.Objects.Get<IUser>(CreateIdentifier(userId, (int)typeId))
                    ?? throw DataNotFoundException.User();

                return (IWebUser)Mapper.Map<IUser, User>(apiUser);
            },
            cancellationToken: cancellationToken
        );

    public async Task<IWebUser> CreateAsync(
        string login,
        string password,
        CancellationToken cancellationToken = default
    ) =>
        await Task.Run(
            () =>
            {
                // Both checks run before the transaction is opened, so an empty login or password
                // never reaches the security manager. Null and empty string are rejected alike.
                if (string.IsNullOrEmpty(login))
                    throw new BadRequestException(ErrorStrings.LoginCannotBeEmpty);

                if (string.IsNullOrEmpty(password))
                    throw new BadRequestException(ErrorStrings.PasswordCannotBeEmpty);

                // The user is created inside Transaction, and the returned IUser is mapped after
                // the transaction has finished.
                var apiUser = Transaction(
                    Session,
                    () => Session.SecurityManager.CreateUser(login, password, false)
                );

                return (IWebUser)Mapper.Map<IUser, User>(apiUser);
            },
            cancellationToken
        );

    /// <summary>
    /// Each nullable argument works as a patch: null keeps the stored value, while an empty string
    /// is not null and overwrites the field with empty text. isAdministrator is applied only when
    /// it has a value.
    /// </summary>
    public async Task<IWebUser> UpdateAsync(
        IIdentifiableObject identifier,
        string? firstName,
        string? patronymic,
        string? lastName,
        string? email,
        string? im,
        string? phone,
        string? additionalInfo,
        string? web,
        bool? isAdministrator,
        CancellationToken cancellationToken = default
    ) =>
        await Task.Run(
            () =>
            {
                return Transaction(
                    Session,
                    () =>
                    {
                        // Lookup and writes share one transaction. If no user matches,
                        // DataNotFoundException.User() is thrown before any field is set.
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
                            ?? throw DataNotFoundException.User();

                        if (firstName != null)
                            apiUser.FirstName = firstName;
                        if (patronymic != null)
                            apiUser.Patronymic = patronymic;
                        if (lastName != null)
                            apiUser.LastName = lastName;
                        if (email != null)
                            apiUser.Email = email;
                        if (im != null)
                            apiUser.Im = im;
                        if (phone != null)
                            apiUser.Phone = phone;
                        if (additionalInfo != null)
                            apiUser.AdditionalInfo = additionalInfo;
                        if (web != null)
                            apiUser.Web = web;
                        if (isAdministrator.HasValue)
                            apiUser.IsAdministrator = isAdministrator.GetValueOrDefault();
                        // Mapping happens inside the transaction, so the returned model reflects
                        // the values just assigned.
                        return (IWebUser)Mapper.Map<IUser, User>(apiUser);
                    }
                );
            },
            cancellationToken
        );

    /// <summary>
    /// Unlike UpdateAsync, the bare user id is paired with the fixed User object type.
    /// SetPhotoAsync, GetPhotoAsync, RemovePhotoAsync, RemoveRoleAsync and RemovePositionAsync find
    /// the user the same way.
    /// </summary>
    public async Task DeleteAsync(int userId, CancellationToken cancellationToken = default) =>
        await Task.Run(
            () =>
            {
                Transaction(
                    Session,
                    () =>
                    {
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(userId, IdentifiableObjectType.User))
                            ?? throw DataNotFoundException.User();

                        apiUser.Delete();
                    }
                );
            },
            cancellationToken
        );

    /// <summary>
    /// The user is found with the type id its identifier carries, and the password is handed to
    /// SetPassword as given.
    /// </summary>
    public async Task ChangePasswordAsync(
        IIdentifiableObject identifier,
        string password,
        CancellationToken cancellationToken = default
    ) =>
        await Task.Run(
            () =>
            {
                Transaction(
                    Session,
                    () =>
                    {
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
                            ?? throw DataNotFoundException.User();

                        apiUser.SetPassword(password);
                    }
                );
            },
            cancellationToken
        );

    public async Task<IPaginatedList<IUserBaseInfo>> GetAllAsync(
        string filterString,
        int pageNumber,
        int pageSize,
        CancellationToken cancellationToken = default
    ) =>
        await Task.Run(
            () =>
            {
                // AllUsers is made queryable so the filter, count and paging can be chained. The
                // steps run in this order: filter, count, page, then map.
                var users = Session.SecurityManager.AllUsers.AsQueryable();
                // A null or empty filter returns all users. Matching is a case-insensitive
                // substring test on Login or FullName, and a null FullName is treated as empty, so
                // such a user can only match through Login.
                if (!string.IsNullOrEmpty(filterString))
                    users = users.Where(x =>
                        x.Login.Contains(filterString, StringComparison.InvariantCultureIgnoreCase)
                        || (x.FullName ?? "").Contains(filterString, StringComparison.InvariantCultureIgnoreCase)
                    );

                var filteredCount = users.Count();

                // Paging applies only when both values are positive; otherwise the whole filtered
                // set is returned. Example: pageNumber 3 and pageSize 20 skip 40 users and take
                // the next 20.
                if (pageNumber > 0 && pageSize > 0)
                    users = users.Skip((pageNumber - 1) * pageSize).Take(pageSize);

                // ToList runs the mapping only for the users left after Skip and Take.
                var items = users.Select(x => (IUserBaseInfo)Mapper.Map<IUser, UserBaseInfo>(x)).ToList();

                // The count is taken over the filtered set before paging, so it equals the
                // number of matches.
                var count = filteredCount;

                // The list carries the page values as given, including 0 when paging was off.
                return (IPaginatedList<IUserBaseInfo>)new PaginatedList<IUserBaseInfo>(items, count, pageNumber, pageSize);
            },
            cancellationToken
        );

    /// <summary>
    /// The byte array is stored as given, inside a transaction. RemovePhotoAsync clears it by
    /// assigning null.
    /// </summary>
    public async Task SetPhotoAsync(int userId, byte[] fileBody, CancellationToken cancellationToken = default) =>
        await Task.Run(
            () =>
            {
                Transaction(
                    Session,
                    () =>
                    {
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(userId, IdentifiableObjectType.User))
                            ?? throw DataNotFoundException.User();

                        apiUser.Photo = fileBody;
                    }
                );
            },
            cancellationToken
        );

    /// <summary>
    /// Получает фотографию пользователя
    /// </summary>
    /// <returns>Массив байт фотографии пользователя</returns>
    public async Task<byte[]?> GetPhotoAsync(int userId, CancellationToken cancellationToken = default) =>
        await Task.Run(
            () =>
            {
                // This read runs without a transaction and returns whatever Photo holds, which is
                // null after RemovePhotoAsync.
                var apiUser =
                    Session.Objects.Get<IUser>(CreateIdentifier(userId, IdentifiableObjectType.User))
                    ?? throw DataNotFoundException.User();

                return apiUser.Photo;
            },
            cancellationToken
        );

    public async Task RemovePhotoAsync(int userId, CancellationToken cancellationToken = default) =>
        await Task.Run(
            () =>
            {
                Transaction(
                    Session,
                    () =>
                    {
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(userId, IdentifiableObjectType.User))
                            ?? throw DataNotFoundException.User();

                        apiUser.Photo = null;
                    }
                );
            },
            cancellationToken
        );

    /// <summary>
    /// The user and the role are each found with the type id their own identifier carries. The user
    /// is looked up first, so when both are missing the user error is the one reported.
    /// </summary>
    public async Task AddRoleAsync(
        IIdentifiableObject identifier,
        IIdentifiableObject roleIdentifier,
        CancellationToken cancellationToken = default
    ) =>
        await Task.Run(
            () =>
            {
                Transaction(
                    Session,
                    () =>
                    {
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
                            ?? throw DataNotFoundException.User();
                        var role =
                            Session.Objects.Get<IRole>(CreateIdentifier(roleIdentifier.ObjectId, (int)roleIdentifier.TypeId))
                            ?? throw DataNotFoundException.Role();

                        apiUser.AddRole(role);
                    }
                );
            },
            cancellationToken
        );

    /// <summary>
    /// Both ids are paired with the fixed User and Role types, whereas AddRoleAsync takes full
    /// identifiers.
    /// </summary>
    public async Task RemoveRoleAsync(int userId, int roleId, CancellationToken cancellationToken = default) =>
        await Task.Run(
            () =>
            {
                Transaction(
                    Session,
                    () =>
                    {
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(userId, IdentifiableObjectType.User))
                            ?? throw DataNotFoundException.User();

                        var role =
                            Session.Objects.Get<IRole>(CreateIdentifier(roleId, IdentifiableObjectType.Role))
                            ?? throw DataNotFoundException.Role();

                        apiUser.RemoveRole(role);
                    }
                );
            },
            cancellationToken
        );

    /// <summary>
    /// roleIdentifier here addresses the position: its ObjectId and TypeId build the IPosition
    /// lookup. A missing user throws before the position is looked up.
    /// </summary>
    public async Task AddPositionAsync(
        IIdentifiableObject identifier,
        IIdentifiableObject roleIdentifier,
        CancellationToken cancellationToken = default
    ) =>
        await Task.Run(
            () =>
            {
                Transaction(
                    Session,
                    () =>
                    {
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
                            ?? throw DataNotFoundException.User();

                        var apiPosition =
                            Session.Objects.Get<IPosition>(CreateIdentifier(roleIdentifier.ObjectId, (int)roleIdentifier.TypeId))
                            ?? throw DataNotFoundException.Position();

                        apiUser.AddPosition(apiPosition);
                    }
                );
            },
            cancellationToken
        );

    /// <summary>
    /// As in RemoveRoleAsync, the bare ids are paired with the fixed User and Position types, and
    /// the user is checked before the position.
    /// </summary>
    public async Task RemovePositionAsync(int userId, int positionId, CancellationToken cancellationToken = default) =>
        await Task.Run(
            () =>
            {
                Transaction(
                    Session,
                    () =>
                    {
                        var apiUser =
                            Session.Objects.Get<IUser>(CreateIdentifier(userId, IdentifiableObjectType.User))
                            ?? throw DataNotFoundException.User();

                        var apiPosition =
                            Session.Objects.Get<IPosition>(
                                CreateIdentifier(positionId, IdentifiableObjectType.Position)
                            ) ?? throw DataNotFoundException.Position();

                        apiUser.RemovePosition(apiPosition);
                    }
                );
            },
            cancellationToken
        );
}
