/*
 * Abstracts the Entity Framework Core context for the administrator store. It exposes sets for
 * users and their refresh tokens, saves tracked changes, and applies schema migrations either
 * synchronously or asynchronously.
 */
using Welletec.Polynom.Web.Administrator.Core.Models;

using Microsoft.EntityFrameworkCore;

namespace Welletec.Polynom.Web.Administrator.Core.Interfaces;

public interface IWebAdministratorDbContext
{
    DbSet<AdministratorUser> AdministratorUsers { get; set; }
    DbSet<AdministratorRefreshToken> AdministratorRefreshTokens { get; set; }

    Task<int> SaveChangesAsync(CancellationToken cancellationToken);

    Task MigrateAsync(CancellationToken cancellationToken = default);

    void Migrate();
}
