using Welletec.Polynom.Web.Api.Identity.Core.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Welletec.Polynom.Web.Api.Identity.Data.Config;

/// <summary>
/// Table of the signed-in Polynom users; one row per user GUID.
/// </summary>
public class IdentityUserConfiguration : IEntityTypeConfiguration<IdentityUser>
{
    public void Configure(EntityTypeBuilder<IdentityUser> builder)
    {
        builder.ToTable("Users");
        builder.HasKey(i => i.Id);
        builder.Property(i => i.Uid).IsRequired();
        builder.HasIndex(i => i.Uid).IsUnique();
        builder.Property(i => i.Login).IsRequired();
        builder.HasMany(i => i.RefreshTokens)
            .WithOne(i => i.IdentityUser)
            .HasForeignKey(i => i.UserId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}

/// <summary>
/// Table of the refresh tokens.
/// </summary>
public class RefreshTokenConfiguration : IEntityTypeConfiguration<RefreshToken>
{
    public void Configure(EntityTypeBuilder<RefreshToken> builder)
    {
        builder.ToTable("RefreshTokens");
        builder.HasKey(i => i.Id);
        builder.Property(i => i.Token).IsRequired();
        builder.HasIndex(i => i.Token).IsUnique();
        builder.Property(i => i.SessionId).IsRequired();
    }
}
