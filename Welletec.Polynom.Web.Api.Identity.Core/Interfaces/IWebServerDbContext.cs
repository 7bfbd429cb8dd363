using System.Data;
using Welletec.Polynom.Web.Api.Identity.Core.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Welletec.Polynom.Web.Api.Identity.Core.Interfaces;

/// <summary>
/// Контекст базы данных веб-сервера (пользователи и токены обновления).
/// </summary>
public interface IWebServerDbContext
{
    DbSet<IdentityUser> Users { get; set; }

    DbSet<RefreshToken> RefreshTokens { get; set; }

    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);

    IDbContextTransaction BeginTransaction(IsolationLevel isolationLevel);

    Task<IDbContextTransaction> BeginTransactionAsync(CancellationToken cancellationToken = default);

    Task<IDbContextTransaction> BeginTransactionAsync(IsolationLevel isolationLevel, CancellationToken cancellationToken = default);

    void Migrate();

    Task MigrateAsync(CancellationToken cancellationToken = default);

    void ReCreate();

    Task ReCreateAsync(CancellationToken cancellationToken = default);
}
