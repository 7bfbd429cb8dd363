/*
 * Builds the context for EF Core design-time tools and the start-up migration; empty options
 * suffice because the context's OnConfiguring chooses SQLite and the file.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Welletec.Polynom.Web.Administrator.Data;

public class WebAdministratorDbContextFactory : IDesignTimeDbContextFactory<WebAdministratorDbContext>
{
    public WebAdministratorDbContext CreateDbContext(string[] args)
    {
        var optionsBuilder = new DbContextOptionsBuilder<WebAdministratorDbContext>();

        return new WebAdministratorDbContext(optionsBuilder.Options);
    }
}
