using Welletec.Data;
using System;

namespace Welletec.Profiles.Repositories
{
    /// <summary>
    /// Фабрика для создания реализаций интерфейса IRepositoryManager.
    /// </summary>
    internal static class RepositoryManagerFactory
    {
        /// <summary>
        /// Возвращает реализацию интерфейса IRepositoryManager.
        /// </summary>
        /// <param name="location">Расположение раздела.</param>
        /// <returns>Реализация интерфейса IRepositoryManager.</returns>
        public static IRepositoryManager Create(RepositoryLocation location)
        {
            if (location is null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            // Chooses the storage manager by provider name, and the match is exact and
            // case-sensitive. RepositoryManager uses this factory for its status, create, update,
            // import and export calls.
            return location.Provider switch
            {
                "mssql" => new MsSQL.RepositoryManager(location.Parameters),
                "pgsql" => new PostgreSQL.RepositoryManager(location.Parameters),
                _ => throw new InvalidOperationException(Resources.UnknownConnectionStringFormat),
            };
        }
    }
}
