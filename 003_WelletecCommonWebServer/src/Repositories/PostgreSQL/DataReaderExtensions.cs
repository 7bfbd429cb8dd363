/*
 * Copies the current row of an Npgsql data reader into the repository data models, with one
 * extension method per model. Most methods read columns by position, so each one depends on the
 * column order of the SELECT that produced the row. The two user readers instead find columns by
 * the User property names, through GetColumnValue, which turns NULL values into type defaults. The
 * caller must have moved the reader onto a row first.
 */
using System;
using Npgsql;
using Npgsql.Internal.Postgres;
using NpgsqlTypes;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Server.Repositories.DataModels;
using Attribute = Welletec.Common.Web.Server.Repositories.DataModels.Attribute;


namespace Welletec.Common.Web.Server.Repositories.PostgreSQL
{
  internal static class DataReaderExtensions
	{
    /// <summary>
    /// Columns 0 and 1 are read without a NULL check, so the query must return a non-NULL id and
    /// name there; NULL in columns 2 to 6 becomes null.
    /// </summary>
    public static Unit ReadOrgUnit(this NpgsqlDataReader reader) => new()
    {
      Id = reader.GetGuid(0),
      Name = reader.GetString(1),
      Description = reader.IsDBNull(2) ? null : reader.GetString(2),
      ParentId = reader.IsDBNull(3) ? null : reader.GetGuid(3),
      Code = reader.IsDBNull(4) ? null : reader.GetString(4),
      Phone = reader.IsDBNull(5) ? null : reader.GetString(5),
      WebPage = reader.IsDBNull(6) ? null : reader.GetString(6)
    };


    public static Role ReadRole(this NpgsqlDataReader reader) => new()
    {
      Id = reader.GetGuid(0),
      Name = reader.GetString(1),
      Description = reader.IsDBNull(2) ? null : reader.GetString(2)
    };


    /// <summary>
    /// Column 1 holds the owning unit's id. Boolean columns 5 and 6 have no NULL check.
    /// </summary>
    public static Post ReadPost(this NpgsqlDataReader reader) => new()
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
    /// Columns are read by name, so their order doesn't matter, but each name must exist in the
    /// result. Password is always null here. NULL name fields become an empty string, while
    /// Description, Email, Phone and Photo stay null.
    /// </summary>
    public static User ReadUser(this NpgsqlDataReader reader) => new()
    {
      Id = reader.GetColumnValue<Guid>(nameof(User.Id)),
      Login = reader.GetColumnValue<string>(nameof(User.Login)) ?? string.Empty,
      Password = null,
      FirstName = reader.GetColumnValue<string>(nameof(User.FirstName)) ?? string.Empty,
      MiddleName = reader.GetColumnValue<string>(nameof(User.MiddleName)) ?? string.Empty,
      LastName = reader.GetColumnValue<string>(nameof(User.LastName)) ?? string.Empty,
      Description = reader.GetColumnValue<string>(nameof(User.Description)),
      Email = reader.GetColumnValue<string>(nameof(User.Email)),
      Phone = reader.GetColumnValue<string>(nameof(User.Phone)),
      Photo = reader.GetColumnValue<byte[]>(nameof(User.Photo)),
      Status = (UserStatus)reader.GetColumnValue<byte>(nameof(User.Status)),
      Mfa = reader.GetColumnValue<byte>(nameof(User.Mfa)),
      IsExternal = reader.GetColumnValue<bool>(nameof(User.IsExternal))
    };


    /// <summary>
    /// Unlike ReadUser, this reads Password, PasswordData and Flac but skips the name and contact
    /// fields. A NULL Status, Flac or Mfa reads as 0, and a NULL IsExternal reads as false.
    /// </summary>
    public static User ReadUserMinimum(this NpgsqlDataReader reader) => new()
    {
      Id = reader.GetColumnValue<Guid>(nameof(User.Id)),
      Login = reader.GetColumnValue<string>(nameof(User.Login)) ?? string.Empty,
      Password = reader.GetColumnValue<string>(nameof(User.Password)),
      PasswordData = reader.GetColumnValue<string>(nameof(User.PasswordData)) ?? null,
      Status = (UserStatus)reader.GetColumnValue<byte>(nameof(User.Status)),
      Flac = reader.GetColumnValue<byte>(nameof(User.Flac)),
      Mfa = reader.GetColumnValue<byte>(nameof(User.Mfa)),
      IsExternal = reader.GetColumnValue<bool>(nameof(User.IsExternal))
    };


    public static Product ReadProduct(this NpgsqlDataReader reader) => new()
    {
      Id = reader.GetGuid(0),
      Name = reader.GetString(1),
      Description = reader.IsDBNull(2) ? null : reader.GetString(2)
    };


    /// <summary>
    /// Type is cast from a byte, and the cast accepts any number, so a value with no named
    /// ProductComponentType member still passes through.
    /// </summary>
    public static ProductComponent ReadProductComponent(this NpgsqlDataReader reader) => new()
    {
      Id = reader.GetGuid(0),
      ProductId = reader.GetGuid(1),
      Type = (ProductComponentType)reader.GetByte(2),
      Name = reader.GetString(3),
      Configuration = reader.GetString(4)
    };


    public static Session ReadSession(this NpgsqlDataReader reader) => new()
    {
      Id = reader.GetGuid(0),
      UserId = reader.GetGuid(1),
      ProductsKitId = reader.IsDBNull(2) ? null : reader.GetGuid(2)
    };


    public static AccessToken ReadAccessToken(this NpgsqlDataReader reader) => new()
    {
      Id = reader.GetGuid(0),
      SessionId = reader.GetGuid(1),
      RefreshToken = reader.GetGuid(2),
      CreationTime = reader.GetDateTime(3),
      ExpirationTime = reader.GetDateTime(4)
    };


    public static Attribute ReadAttribute(this NpgsqlDataReader reader) => new()
    {
      Name = reader.GetString(0),
      Description = reader.IsDBNull(1) ? null : reader.GetString(1),
      Applicability = reader.GetByte(2)
    };


    public static AttributeValue ReadAttributeValue(this NpgsqlDataReader reader) => new()
    {
      Name = reader.GetString(0),
      OwnerId = reader.GetGuid(1),
      Value = reader.GetString(2)
    };


    /// <summary>
    /// Reading starts at ordinal 1, so column 0 of the query is ignored. A NULL column 2 gives a
    /// profile with no user.
    /// </summary>
    public static Profile ReadProfile(this NpgsqlDataReader reader) => new()
    {
      ProductId = reader.GetGuid(1),
      UserId = reader.IsDBNull(2) ? null : reader.GetGuid(2)
    };


    public static ProductsKit ReadProductsKit(this NpgsqlDataReader reader) => new() 
    { 
      Id = reader.GetGuid(0), 
      Name = reader.GetString(1)
    };


    /// <summary>
    /// Column 0 is skipped here too. Timestamp is read as a 64-bit integer rather than a date, and
    /// Action is cast from an int with no range check.
    /// </summary>
    public static ActionsLogEntry ReadActionsLogEntry(this NpgsqlDataReader reader) => new()
    {
      Timestamp = reader.GetInt64(1),
      UserId = reader.IsDBNull(2) ? null : reader.GetGuid(2),
      Action = (ActionType)reader.GetInt32(3),
      IsSucceed = reader.GetBoolean(4),
      Request = reader.GetString(5),
      Response = reader.GetString(6)
    };


    public static SynchronizationError ReadSynchronizationError(this NpgsqlDataReader reader) => new()
    {
      Timestamp = reader.GetDateTime(1),
      Code = reader.GetInt32(2),
      Description = reader.GetString(3),
      Queue = reader.GetString(4),
      Data = reader.GetString(5)
    };


    /// <summary>
    /// Returns default(T) when the ordinal is negative or the value is NULL. For example, that
    /// gives null for string and byte[], Guid.Empty for Guid, 0 for byte and false for bool.
    /// Otherwise GetFieldValue converts the value to T.
    /// </summary>
    private static T GetColumnValue<T>(this NpgsqlDataReader reader, string name)
    {
      var columnOrdinal = reader.GetOrdinal(name);
      if (columnOrdinal < 0 || reader.IsDBNull(columnOrdinal))
        return default;

      return reader.GetFieldValue<T>(columnOrdinal);
    }
  }
}
