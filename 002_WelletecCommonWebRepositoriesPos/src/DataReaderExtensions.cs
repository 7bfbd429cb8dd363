/*
 * Maps the current row of an Npgsql data reader onto the repository data models, with one
 * extension method per model. Most methods read columns by fixed position, so the calling query
 * must select its columns in exactly that order. The two user readers instead look columns up by
 * name through GetColumnValue, so they depend on column aliases rather than on order. Nullable
 * columns are checked with IsDBNull and become null. Every method reads only the row the caller
 * has already moved to with Read.
 */
using System;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;
using Npgsql;
using Attribute = Welletec.Common.Web.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Repositories.PostgreSQL;

/// <summary>
///     Расширения для чтения потока данных с помощью класса <see cref="NpgsqlDataReader" />.
/// </summary>
internal static class DataReaderExtensions
{
    /// <summary>
    /// Expected column order is id, name, description, parent id, code, phone, web page. Only name
    /// and the two identifiers are read without a NULL check.
    /// </summary>
    public static Unit ReadOrgUnit(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetGuid(0),
            Name = reader.GetString(1),
            Description = reader.IsDBNull(2) ? null : reader.GetString(2),
            ParentId = reader.IsDBNull(3) ? null : reader.GetGuid(3),
            Code = reader.IsDBNull(4) ? null : reader.GetString(4),
            Phone = reader.IsDBNull(5) ? null : reader.GetString(5),
            WebPage = reader.IsDBNull(6) ? null : reader.GetString(6),
        };

    public static Role ReadRole(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetGuid(0),
            Name = reader.GetString(1),
            Description = reader.IsDBNull(2) ? null : reader.GetString(2),
        };

    public static Post ReadPost(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetGuid(0),
            OrgUnitId = reader.GetGuid(1),
            Name = reader.GetString(2),
            Description = reader.IsDBNull(3) ? null : reader.GetString(3),
            Code = reader.IsDBNull(4) ? null : reader.GetString(4),
            IsManagerial = reader.GetBoolean(5),
            CanHaveDeputies = reader.GetBoolean(6)
        };

    /// <summary>
    /// Password is always set to null here, so a user loaded this way never carries a password.
    /// Because GetColumnValue returns default on NULL, a NULL Id, Status or flag comes back as
    /// Guid.Empty, 0 or false rather than failing. The null-forgiving operators on names do not
    /// stop a NULL column from yielding null.
    /// </summary>
    public static User ReadUser(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetColumnValue<Guid>("Id"),
            Login = reader.GetColumnValue<string>("Login")!,
            Password = null,
            FirstName = reader.GetColumnValue<string>("FirstName")!,
            MiddleName = reader.GetColumnValue<string>("MiddleName")!,
            LastName = reader.GetColumnValue<string>("LastName")!,
            Description = reader.GetColumnValue<string>("Description"),
            Email = reader.GetColumnValue<string>("Email"),
            Phone = reader.GetColumnValue<string>("Phone"),
            Photo = reader.GetColumnValue<byte[]>("Photo"),
            Status = (UserStatus)reader.GetColumnValue<byte>("Status"),
            Mfa = reader.GetColumnValue<byte>("Mfa"),
            IsExternal = reader.GetColumnValue<bool>("IsExternal"),
            PasswordChangedAt = reader.GetColumnValue<DateTime>("Pcdt")
        };

    /// <summary>
    /// Unlike ReadUser, this reads Password, PasswordData and Flac but leaves out the name, contact
    /// and photo columns. The query must expose those columns under these exact names.
    /// </summary>
    public static User ReadUserMinimum(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetColumnValue<Guid>("Id"),
            Login = reader.GetColumnValue<string>("Login")!,
            Password = reader.GetColumnValue<string>("Password"),
            PasswordData = reader.GetColumnValue<string>("PasswordData"),
            Status = (UserStatus)reader.GetColumnValue<byte>("Status"),
            Flac = reader.GetColumnValue<byte>("Flac"),
            Mfa = reader.GetColumnValue<byte>("Mfa"),
            IsExternal = reader.GetColumnValue<bool>("IsExternal"),
            PasswordChangedAt = reader.GetColumnValue<DateTime>("Pcdt")
        };

    public static Product ReadProduct(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetGuid(0),
            Name = reader.GetString(1),
            Description = reader.IsDBNull(2) ? null : reader.GetString(2)
        };

    /// <summary>
    /// The type column is read as a byte and cast to ProductComponentType without a range check, so
    /// an unknown stored value becomes an undefined enum member.
    /// </summary>
    public static ProductComponent ReadProductComponent(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetGuid(0),
            ProductId = reader.GetGuid(1),
            Type = (ProductComponentType)reader.GetByte(2),
            Name = reader.GetString(3),
            Configuration = reader.GetString(4)
        };

    public static Session ReadSession(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetGuid(0),
            UserId = reader.GetGuid(1),
            ProductsKitId = reader.IsDBNull(2) ? null : reader.GetGuid(2)
        };

    public static AccessToken ReadAccessToken(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetGuid(0),
            SessionId = reader.GetGuid(1),
            RefreshToken = reader.GetGuid(2),
            CreationTime = reader.GetDateTime(3),
            ExpirationTime = reader.GetDateTime(4),
        };

    public static Attribute ReadAttribute(this NpgsqlDataReader reader) =>
        new()
        {
            Name = reader.GetString(0),
            Description = reader.IsDBNull(1) ? null : reader.GetString(1),
            Applicability = reader.GetByte(2),
        };

    public static AttributeValue ReadAttributeValue(this NpgsqlDataReader reader) =>
        new()
        {
            Name = reader.GetString(0),
            OwnerId = reader.GetGuid(1),
            Value = reader.GetString(2),
        };

    /// <summary>
    /// Reading starts at position 1, so the query must still place some column at position 0, which
    /// is ignored.
    /// </summary>
    public static Profile ReadProfile(this NpgsqlDataReader reader) =>
        new()
        {
            ProductId = reader.GetGuid(1),
            UserId = reader.IsDBNull(2) ? null : reader.GetGuid(2)
        };

    public static ProductsKit ReadProductsKit(this NpgsqlDataReader reader) =>
        new()
        {
            Id = reader.GetGuid(0),
            Name = reader.GetString(1)
        };

    /// <summary>
    /// Position 0 is skipped here as well. The action code is read as Int32 and cast to ActionType
    /// without validation.
    /// </summary>
    public static ActionsLogEntry ReadActionsLogEntry(this NpgsqlDataReader reader) =>
        new()
        {
            Timestamp = reader.GetInt64(1),
            UserId = reader.IsDBNull(2) ? null : reader.GetGuid(2),
            Action = (ActionType)reader.GetInt32(3),
            IsSucceed = reader.GetBoolean(4),
            Request = reader.GetString(5),
            Response = reader.GetString(6)
        };

    /// <summary>
    /// Position 0 is skipped; the remaining five columns must all be non-NULL.
    /// </summary>
    public static SynchronizationError ReadSynchronizationError(this NpgsqlDataReader reader) =>
        new()
        {
            Timestamp = reader.GetDateTime(1),
            Code = reader.GetInt32(2),
            Description = reader.GetString(3),
            Queue = reader.GetString(4),
            Data = reader.GetString(5)
        };

    /// <summary>
    /// Returns default(T) when the column is NULL. Because T is unconstrained, T? does not make
    /// value types nullable. For example, a NULL Status yields byte 0, which then casts to
    /// UserStatus value 0.
    /// </summary>
    private static T? GetColumnValue<T>(this NpgsqlDataReader reader, string name)
    {
        var ordinal = reader.GetOrdinal(name);
        if (ordinal < 0 || reader.IsDBNull(ordinal))
            return default;

        // GetFieldValue converts the stored value to T, so T must be a type Npgsql can produce
        // from that column.
        return reader.GetFieldValue<T>(ordinal);
    }
}
