/*
 * Keeps a PostgreSQL connection string and exposes a set of entity repositories, each built with a
 * reference back to this object. The constructor rejects a null, empty or whitespace connection
 * string before any nested repository is created. OpenConnectionAsync hands out a new, already
 * opened Npgsql connection on each call, and CloseConnection closes one. The connection string is
 * the only state this class keeps.
 */
using Welletec.Data;
using Npgsql;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
  internal class Repository: IRepository
  {
    private readonly string _ConnectionString;

    public Repository(string connectionString)
    {
      if (string.IsNullOrWhiteSpace(connectionString))
        throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
      _ConnectionString = connectionString;
      // STEP 2: Инициализируем вложенные репозитории
      Metadata = new MetadataRepository(this);
      ActionsLog = new ActionsLogRepository(this);
      OrgStructure = new OrgStructureRepository(this);
      Units = new UnitsRepository(this);
      Users = new UsersRepository(this);
      Roles = new RolesRepository(this);
      Posts = new PostsRepository(this);
      Attributes = new AttributesRepository(this);
      Products = new ProductsRepository(this);
      Profiles = new ProfilesRepository(this);
      ProductsKits = new ProductsKitsRepository(this);
      Sessions = new SessionsRepository(this);
      AccessTokens = new AccessTokensRepository(this);
      SynchronizationErrors = new SynchronizationErrorsRepository(this);
      PasswordsHistory = new PasswordsHistoryRepository(this);
    }
    // STEP 3: Объявлем вложенные репозитории
    public IMetadataRepository Metadata { get; }
    public IActionsLogRepository ActionsLog { get; }
    public IOrgStructureRepository OrgStructure { get; }
    public IUnitsRepository Units { get; }
    public IUsersRepository Users { get; }
    public IRolesRepository Roles { get; }
    public IPostsRepository Posts { get; }
    public IAttributesRepository Attributes { get; }
    public IProductsRepository Products { get; }
    public IProfilesRepository Profiles { get; }
    public IProductsKitsRepository ProductsKits { get; }
    public ISessionsRepository Sessions { get; }
    public IAccessTokensRepository AccessTokens { get; }
    public ISynchronizationErrorsRepository SynchronizationErrors { get; }
    public IPasswordsHistoryRepository PasswordsHistory { get; }

    /// <summary>
    /// Creates a fresh connection on every call and returns it only after OpenAsync completes; the
    /// caller owns it and must close or dispose it, for example through CloseConnection.
    /// </summary>
    internal async Task<NpgsqlConnection> OpenConnectionAsync(CancellationToken token)
    {
      var connection = new NpgsqlConnection(_ConnectionString);
      await connection.OpenAsync(token).ConfigureAwait(false);
      return connection;
    }
    internal void CloseConnection(NpgsqlConnection connection) => connection.Close();
  }
}
