/*
 * Serves as the PostgreSQL root repository. It checks and stores one connection string, then
 * builds each entity-specific sub-repository and passes itself to each one. The sub-repositories
 * can then obtain connections through OpenConnectionAsync and release them through
 * CloseConnection. Each call opens a new connection, and this object keeps none open itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Messaging;
using Npgsql;

namespace Welletec.Common.Web.Server.Repositories.PostgreSQL
{
    internal class Repository : IRepository
    {
        /// <summary>
        /// Set once in the constructor and never changed; every connection opened by
        /// OpenConnectionAsync is built from it.
        /// </summary>
        private readonly string _ConnectionString;

        public Repository(string connectionString)
        {
            // Null, empty and whitespace-only strings are rejected before any sub-repository
            // exists, so a bad value fails at construction instead of at the first query.
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));

            _ConnectionString = connectionString;

            // Every sub-repository receives this same instance, which makes it their shared source
            // of connections.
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

        /// <summary>
        /// Builds a new connection on each call and returns it already open. The caller owns it and
        /// must close or dispose it. The token can cancel the open attempt.
        /// </summary>
        internal async Task<NpgsqlConnection> OpenConnectionAsync(CancellationToken token)
        {
            var connection = new NpgsqlConnection(_ConnectionString);
            await connection.OpenAsync(token).ConfigureAwait(false);
            return connection;
        }

        /// <summary>
        /// Only calls Close on the given connection; a null argument throws here.
        /// </summary>
        internal void CloseConnection(NpgsqlConnection connection)
        {
            connection.Close();
        }
    }
}
