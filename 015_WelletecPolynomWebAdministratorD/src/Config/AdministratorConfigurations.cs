using Welletec.Polynom.Web.Administrator.Core.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Welletec.Polynom.Web.Administrator.Data.Config;

/// <summary>
/// Table of the web server's administrators; one row per administrator GUID.
/// </summary>
public class AdministratorUserConfiguration : IEntityTypeConfiguration<AdministratorUser>
{
    public void Configure(EntityTypeBuilder<AdministratorUser> builder)
    {
        builder.ToTable("AdministratorUsers");
        builder.HasKey(i => i.Id);
        builder.Property(i => i.Uid).IsRequired();
        builder.HasIndex(i => i.Uid).IsUnique();
        builder.Property(i => i.Login).IsRequired();
        builder.HasIndex(i => i.LoginNormalized).IsUnique();
        builder.HasMany(i => i.RefreshTokens)
            .WithOne(i => i.User)
            .HasForeignKey(i => i.UserId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}

/// <summary>
/// Table of the administrators' refresh tokens.
/// </summary>
public class AdministratorRefreshTokenConfiguration : IEntityTypeConfiguration<AdministratorRefreshToken>
{
    public void Configure(EntityTypeBuilder<AdministratorRefreshToken> builder)
    {
        builder.ToTable("AdministratorRefreshTokens");
        builder.HasKey(i => i.Id);
        builder.Property(i => i.Token).IsRequired();
        builder.HasIndex(i => i.Token).IsUnique();
        builder.Property(i => i.CreatedByIp).IsRequired(false);
        builder.Property(i => i.RevokedByIp).IsRequired(false);
        builder.Property(i => i.ReplacedByToken).IsRequired(false);
    }
}
