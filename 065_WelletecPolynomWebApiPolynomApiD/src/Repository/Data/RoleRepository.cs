using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Security;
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
    public class RoleRepository : Repository<Role>, IRoleRepository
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
        public async Task<Role> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                // Throws FormatException for a string that is not a GUID and ArgumentNullException
                // for null, before the session is queried.
                Guid id = Guid.Parse(uid);
                Welletec.Polynom.Api.IRole role = Session.Objects.Get<Welletec.Polynom.Api.IRole>(id);
                // A missing role comes back as null, so it is turned into DataNotFoundException
                // here instead of being mapped.
                if (role == null)
                {
                    throw new DataNotFoundException();
                }

                return Map<Welletec.Polynom.Api.IRole, Role>(role);
            }, cancellationToken);

        /// <inheritdoc/>
        public async Task<IReadOnlyList<Role>> GetAllAsync(CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var roles = new List<Role>();

                var allroles = Session.SecurityManager.AllRoles;
                // A null role collection yields an empty list rather than an error, so callers
                // never receive null.
                if (allroles == null)
                {
                    return roles;
                }

                foreach (var role in allroles)
                {
                    var roleToAdd = Map<Welletec.Polynom.Api.IRole, Role>(role);
                    // Set after mapping so this value replaces whatever the mapper produced. The
                    // cast throws InvalidCastException for a role that does not implement
                    // IApiObject.
                    roleToAdd.IsSystemObject = ((Welletec.Polynom.Api.IApiObject)role).StorageType == Welletec.Polynom.Api.ObjectStorageType.System;
                    roles.Add(roleToAdd);
                }

                return roles;
            }, cancellationToken);
    }
}
