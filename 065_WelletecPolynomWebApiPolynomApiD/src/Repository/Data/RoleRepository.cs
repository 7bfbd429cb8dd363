/*
 * Reads roles from a Polynom API session and returns them as web-layer role models, each lookup
 * running inside the base class's Run with the caller's cancellation token. Single-role lookups
 * fetch by Guid or by an identifier built from object and type ids, throw DataNotFoundException
 * when nothing comes back, and map the API role to Role through the base Map. The full list walks
 * the security manager's roles instead. ApiStorage supplies the system-object flag, which is false
 * for every object.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Models.Security;
using IWebRole = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IRole;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Репозиторий для <see cref="Role"/>
    /// </summary>
    public class RoleRepository : Repository, IRoleDataService
    {
        /// <inheritdoc/>
        public Microsoft.Extensions.Logging.ILogger<RoleRepository> Logger { get; }

        /// <summary>
        /// Конструктор <see cref="RoleRepository"/>
        /// </summary>
        public RoleRepository(Microsoft.Extensions.Logging.ILogger<RoleRepository> logger, IPolynomApiMapper mapper, Welletec.Polynom.Api.ISession session)
            : base(mapper, session)
        {
            Logger = logger;
        }

        /// <inheritdoc/>
        public async Task<IWebRole> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                // Guid.Parse throws FormatException for a malformed uid and ArgumentNullException
                // for null, inside the Run delegate and before the session is queried.
                Guid id = Guid.Parse(uid);
                Welletec.Polynom.Api.IRole role = Session.Objects.Get<Welletec.Polynom.Api.IRole>(id);
                if (role == null)
                {
                    throw new DataNotFoundException();
                }

                // The cast to IWebRole lets the Role instance serve as the task's declared result
                // type.
                return (IWebRole)Map<Welletec.Polynom.Api.IRole, Role>(role);
            }, cancellationToken);

        /// <inheritdoc/>
        public async Task<List<IWebRole>> GetAllAsync(CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var roles = new List<IWebRole>();

                var allroles = Session.SecurityManager.AllRoles;
                // A null role collection yields an empty list, so callers get a list to enumerate
                // rather than null.
                if (allroles == null)
                {
                    return roles;
                }

                foreach (var role in allroles)
                {
                    var roleToAdd = Map<Welletec.Polynom.Api.IRole, Role>(role);
                    // ApiStorage.IsSystemObject returns false for any argument, so every listed
                    // role gets false here.
                    roleToAdd.IsSystemObject = ApiStorage.IsSystemObject(role);
                    roles.Add(roleToAdd);
                }

                return roles;
            }, cancellationToken);

        public async Task<IWebRole> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                // The request's TypeId is cast to int for CreateIdentifier, and a null lookup
                // throws the role-specific DataNotFoundException.Role() rather than the bare
                // exception.
                var role = Session.Objects.Get<Welletec.Polynom.Api.IRole>(CreateIdentifier(request.ObjectId, (int)request.TypeId))
                           ?? throw DataNotFoundException.Role();
                var result = Map<Welletec.Polynom.Api.IRole, Role>(role);
                result.IsSystemObject = ApiStorage.IsSystemObject(role);
                return (IWebRole)result;
            }, cancellationToken);
    }
}

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Member fails loudly: a missing property leaves GetProperty null and GetValue then throws
    /// NullReferenceException, while a value of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    internal static class ApiStorage
    {
        /// <summary>
        /// Whether the object is one of the storage's own (system) objects. 027's ObjectStorageType names no
        /// system storage kind, so through the client API no object reads as a system one.
        /// </summary>
        public static bool IsSystemObject(Welletec.Polynom.Api.IApiObject apiObject) => false;

        /// <summary>
        /// A public member of the client object that its 027 interface does not declare.
        /// </summary>
        public static T Member<T>(object apiObject, string name) =>
            (T)apiObject.GetType().GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)!
                .GetValue(apiObject)!;
    }
}
