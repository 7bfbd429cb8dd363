/*
 * Holds one connection string and builds fifteen area repositories in the constructor, handing
 * each this instance, so every property is set once and stays fixed. OpenConnectionAsync creates
 * and opens a new SqlConnection on each call, and CloseConnection closes a connection the caller
 * passes back. Both connection methods are internal, so only code in this assembly can use them.
 */
using System;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories;
using Microsoft.Data.SqlClient;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    internal class Repository : IRepository
    {
        private readonly string _ConnectionString;

        public Repository(string connectionString)
        {
            // Null, empty and whitespace-only strings are rejected here, so a bad value fails at
            // construction instead of later when a connection is first opened.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentException(
                    "Value cannot be null or whitespace.",
                    nameof(connectionString));
            }

            _ConnectionString = connectionString;

            // The connection string is stored above before this point, so the instance handed to
            // each sub-repository already carries it.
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

        internal async Task<SqlConnection> OpenConnectionAsync(CancellationToken token)
        {
            // Each call yields a separate connection that the caller owns and must close.
            // ConfigureAwait(false) lets the await resume without returning to the captured
            // synchronization context.
            var connection = new SqlConnection(_ConnectionString);
            await connection.OpenAsync(token).ConfigureAwait(false);
            return connection;
        }

        internal void CloseConnection(SqlConnection connection)
        {
            // Only Close is called here; the connection object is not disposed.
            connection.Close();
        }
    }
}
