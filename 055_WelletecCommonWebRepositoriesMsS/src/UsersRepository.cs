// MS SQL store of users (columns from Names.Users).
using Microsoft.Data.SqlClient;
using System.Data;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories.MsSQL;

internal class UsersRepository : IUsersRepository
{
    private readonly Repository _Repository;

    public UsersRepository(Repository repository)
    {
        _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
        => await ScalarAsync("SELECT 1 FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), cancellationToken) != null;

    public async Task<bool> ExistsByLoginAsync(string login, CancellationToken cancellationToken)
        => await ScalarAsync("SELECT 1 FROM Users WHERE LOWER(Login) = LOWER(@Login)", c => c.Parameters.AddWithValue("@Login", login), cancellationToken) != null;

    public Task CreateAsync(User user, CancellationToken cancellationToken)
        => ExecuteAsync(
            "INSERT INTO Users (Id, Login, Password, PasswordData, FirstName, MiddleName, LastName, Description, Email, Phone, Photo, Status, Flac, Mfa, MfaData, IsExternal, Pcdt) " +
            "VALUES (@Id, @Login, @Password, @PasswordData, @FirstName, @MiddleName, @LastName, @Description, @Email, @Phone, @Photo, @Status, @Flac, @Mfa, @MfaData, @IsExternal, @Pcdt)",
            c =>
            {
                AddUserParameters(c, user);
                c.Parameters.Add("@Password", SqlDbType.NVarChar).Value = (object?)user.Password ?? DBNull.Value;
                c.Parameters.Add("@PasswordData", SqlDbType.NVarChar).Value = (object?)user.PasswordData ?? DBNull.Value;
                c.Parameters.Add("@Flac", SqlDbType.TinyInt).Value = user.Flac;
                c.Parameters.Add("@MfaData", SqlDbType.VarBinary).Value = (object?)user.MfaData ?? DBNull.Value;
                c.Parameters.Add("@Pcdt", SqlDbType.DateTime2).Value = user.PasswordChangedAt;
            }, cancellationToken);

    public async Task<User> ReadAsync(Guid id, CancellationToken cancellationToken)
        => (await ReadUsersAsync("SELECT * FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), r => r.ReadUser(), cancellationToken)).FirstOrDefault()!;

    public async Task<User> ReadMinimumByIdAsync(Guid id, CancellationToken cancellationToken)
        => (await ReadUsersAsync("SELECT * FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), r => r.ReadUserMinimum(), cancellationToken)).FirstOrDefault()!;

    public async Task<User> ReadMinimumByLoginAsync(string login, CancellationToken cancellationToken)
        => (await ReadUsersAsync("SELECT * FROM Users WHERE LOWER(Login) = LOWER(@Login)", c => c.Parameters.AddWithValue("@Login", login), r => r.ReadUserMinimum(), cancellationToken)).FirstOrDefault()!;

    public Task<List<User>> ReadAllAsync(CancellationToken cancellationToken)
        => ReadUsersAsync("SELECT * FROM Users ORDER BY LastName, FirstName, MiddleName", null, r => r.ReadUser(), cancellationToken);

    public Task<List<User>> ReadAllWithStatusAsync(List<UserStatus> statuses, CancellationToken cancellationToken)
        => ReadUsersAsync($"SELECT * FROM Users WHERE Status IN ({InList("@S", statuses.Count)}) ORDER BY LastName, FirstName, MiddleName",
            c => AddList(c, "@S", SqlDbType.TinyInt, statuses.Select(s => (object)(byte)s)),
            r => r.ReadUser(), cancellationToken);

    public async Task<UserStatus?> ReadStatusAsync(Guid id, CancellationToken cancellationToken)
        => await ScalarAsync("SELECT Status FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), cancellationToken) is byte value ? (UserStatus)value : null;

    public async Task<byte?> ReadFlacAsync(Guid id, CancellationToken cancellationToken)
        => await ScalarAsync("SELECT Flac FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), cancellationToken) is byte value ? value : null;

    public async Task<byte?> ReadMfaAsync(Guid id, CancellationToken cancellationToken)
        => await ScalarAsync("SELECT Mfa FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), cancellationToken) is byte value ? value : null;

    public async Task<string> ReadMfaFullNameAsync(Guid id, CancellationToken cancellationToken)
        => await ScalarAsync("SELECT LastName + ' ' + FirstName + ' ' + MiddleName FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), cancellationToken) as string;

    public async Task<byte[]> ReadMfaDataAsync(Guid id, CancellationToken cancellationToken)
        => await ScalarAsync("SELECT MfaData FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), cancellationToken) as byte[];

    public Task<List<User>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
        => SearchAllWithStatusesAsync(options, null, cancellationToken);

    public Task<List<User>> SearchAllWithStatusesAsync(SearchOptions options, List<UserStatus> statuses, CancellationToken cancellationToken)
    {
        // Ids, when given, select the users; otherwise the filter is matched against login, names and description.
        var byIds = options.Ids != null && options.Ids.Count > 0;
        var commandText = "SELECT * FROM Users WHERE " +
            (byIds ? $"Id IN ({InList("@I", options.Ids.Count)})" : "(Login LIKE @Filter OR FirstName LIKE @Filter OR MiddleName LIKE @Filter OR LastName LIKE @Filter OR Description LIKE @Filter)") +
            (statuses != null ? $" AND Status IN ({InList("@S", statuses.Count)})" : string.Empty) +
            " ORDER BY LastName, FirstName, MiddleName";
        return ReadUsersAsync(commandText, c =>
        {
            if (byIds)
                AddList(c, "@I", SqlDbType.UniqueIdentifier, options.Ids.Cast<object>());
            else
                c.Parameters.Add("@Filter", SqlDbType.NVarChar).Value = "%" + (options.Filter ?? string.Empty) + "%";
            if (statuses != null)
                AddList(c, "@S", SqlDbType.TinyInt, statuses.Select(s => (object)(byte)s));
        }, r => r.ReadUser(), cancellationToken);
    }

    public Task UpdateAsync(User user, CancellationToken cancellationToken)
        => ExecuteAsync(
            "UPDATE Users SET Login = @Login, FirstName = @FirstName, MiddleName = @MiddleName, LastName = @LastName, Description = @Description, " +
            "Email = @Email, Phone = @Phone, Photo = @Photo, Status = @Status, Mfa = @Mfa, IsExternal = @IsExternal WHERE Id = @Id",
            c => AddUserParameters(c, user), cancellationToken);

    public Task UpdatePasswordAsync(Guid id, string password, string passwordData, CancellationToken cancellationToken)
        => ExecuteAsync("UPDATE Users SET Password = @Password, PasswordData = @PasswordData, Pcdt = @Pcdt WHERE Id = @Id", c =>
        {
            c.Parameters.AddWithValue("@Id", id);
            c.Parameters.Add("@Password", SqlDbType.NVarChar).Value = (object?)password ?? DBNull.Value;
            c.Parameters.Add("@PasswordData", SqlDbType.NVarChar).Value = (object?)passwordData ?? DBNull.Value;
            c.Parameters.Add("@Pcdt", SqlDbType.DateTime2).Value = DateTime.UtcNow;
        }, cancellationToken);

    public Task UpdatePhotoAsync(Guid id, byte[] photo, CancellationToken cancellationToken)
        => UpdateColumnAsync(id, "Photo", SqlDbType.VarBinary, photo, cancellationToken);

    public Task UpdateStatusAsync(Guid id, UserStatus status, CancellationToken cancellationToken)
        => UpdateColumnAsync(id, "Status", SqlDbType.TinyInt, (byte)status, cancellationToken);

    public Task UpdateFlacAsync(Guid id, byte flac, CancellationToken cancellationToken)
        => UpdateColumnAsync(id, "Flac", SqlDbType.TinyInt, flac, cancellationToken);

    public Task UpdateMfaAsync(Guid id, byte mfa, CancellationToken cancellationToken)
        => UpdateColumnAsync(id, "Mfa", SqlDbType.TinyInt, mfa, cancellationToken);

    public Task UpdateMfaDataAsync(Guid id, byte[] data, CancellationToken cancellationToken)
        => UpdateColumnAsync(id, "MfaData", SqlDbType.VarBinary, data, cancellationToken);

    public Task UpdateLldtAsync(Guid id, DateTime dateTime, CancellationToken cancellationToken)
        => UpdateColumnAsync(id, "Lldt", SqlDbType.DateTime2, dateTime, cancellationToken);

    public async Task<List<Guid>> UpdateAllInactive(DateTime dateTime, CancellationToken cancellationToken)
    {
        // Normal users whose last login is older than dateTime become blocked; a user who never logged in is left as is.
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand("UPDATE Users SET Status = @Blocked OUTPUT INSERTED.Id WHERE Status = @Normal AND Lldt IS NOT NULL AND Lldt < @DateTime", connection);
        command.Parameters.Add("@Blocked", SqlDbType.TinyInt).Value = (byte)UserStatus.Blocked;
        command.Parameters.Add("@Normal", SqlDbType.TinyInt).Value = (byte)UserStatus.Normal;
        command.Parameters.Add("@DateTime", SqlDbType.DateTime2).Value = dateTime;
        var result = new List<Guid>();
        using var reader = await command.ExecuteReaderAsync(cancellationToken);
        while (await reader.ReadAsync(cancellationToken))
            result.Add(reader.GetGuid(0));
        return result;
    }

    public Task DeleteAsync(Guid id, CancellationToken cancellationToken)
        => ExecuteAsync("DELETE FROM Users WHERE Id = @Id", c => c.Parameters.AddWithValue("@Id", id), cancellationToken);

    private static void AddUserParameters(SqlCommand command, User user)
    {
        command.Parameters.AddWithValue("@Id", user.Id);
        command.Parameters.Add("@Login", SqlDbType.NVarChar).Value = user.Login;
        command.Parameters.Add("@FirstName", SqlDbType.NVarChar).Value = user.FirstName ?? string.Empty;
        command.Parameters.Add("@MiddleName", SqlDbType.NVarChar).Value = user.MiddleName ?? string.Empty;
        command.Parameters.Add("@LastName", SqlDbType.NVarChar).Value = user.LastName ?? string.Empty;
        command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object?)user.Description ?? DBNull.Value;
        command.Parameters.Add("@Email", SqlDbType.NVarChar).Value = (object?)user.Email ?? DBNull.Value;
        command.Parameters.Add("@Phone", SqlDbType.NVarChar).Value = (object?)user.Phone ?? DBNull.Value;
        command.Parameters.Add("@Photo", SqlDbType.VarBinary).Value = (object?)user.Photo ?? DBNull.Value;
        command.Parameters.Add("@Status", SqlDbType.TinyInt).Value = (byte)user.Status;
        command.Parameters.Add("@Mfa", SqlDbType.TinyInt).Value = user.Mfa;
        command.Parameters.Add("@IsExternal", SqlDbType.Bit).Value = user.IsExternal;
    }

    // MS SQL takes no array parameters: a list becomes one parameter per item (@S0, @S1, ...); an empty list matches nothing.
    private static string InList(string prefix, int count)
        => count == 0 ? "NULL" : string.Join(", ", Enumerable.Range(0, count).Select(i => prefix + i));

    private static void AddList(SqlCommand command, string prefix, SqlDbType type, IEnumerable<object> values)
    {
        var i = 0;
        foreach (var value in values)
            command.Parameters.Add(prefix + i++, type).Value = value;
    }

    private Task UpdateColumnAsync(Guid id, string column, SqlDbType type, object? value, CancellationToken cancellationToken)
        => ExecuteAsync($"UPDATE Users SET {column} = @Value WHERE Id = @Id", c =>
        {
            c.Parameters.AddWithValue("@Id", id);
            c.Parameters.Add("@Value", type).Value = value ?? DBNull.Value;
        }, cancellationToken);

    private async Task<List<User>> ReadUsersAsync(string commandText, Action<SqlCommand>? parameters, Func<SqlDataReader, User> read, CancellationToken cancellationToken)
    {
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand(commandText, connection);
        parameters?.Invoke(command);
        var result = new List<User>();
        using var reader = await command.ExecuteReaderAsync(cancellationToken);
        while (await reader.ReadAsync(cancellationToken))
            result.Add(read(reader));
        return result;
    }

    private async Task<object?> ScalarAsync(string commandText, Action<SqlCommand> parameters, CancellationToken cancellationToken)
    {
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand(commandText, connection);
        parameters(command);
        var value = await command.ExecuteScalarAsync(cancellationToken);
        return value is DBNull ? null : value;
    }

    private async Task ExecuteAsync(string commandText, Action<SqlCommand> parameters, CancellationToken cancellationToken)
    {
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand(commandText, connection);
        parameters(command);
        await command.ExecuteNonQueryAsync(cancellationToken);
    }
}
