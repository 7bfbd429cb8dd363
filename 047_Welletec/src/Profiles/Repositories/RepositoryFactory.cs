using Welletec.Data;
using System;

namespace Welletec.Profiles.Repositories
{
    /// <summary>
    /// Фабрика для создания реализаций интерфейса IRepository.
    /// </summary>
    internal static class RepositoryFactory
    {
        /// <summary>
        /// Возвращает реализацию интерфейса IRepository.
        /// </summary>
        /// <param name="location">Расположение раздела.</param>
        /// <returns>Реализация интерфейса IRepository.</returns>
        public static IRepository Open(RepositoryLocation location)
        {
            if (location is null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            // Chooses the storage implementation by provider name. The match is exact and
            // case-sensitive, so only "mssql" and "pgsql" are accepted.
            return location.Provider switch
            {
                "mssql" => new MsSQL.Repository(location.Parameters),
                "pgsql" => new PostgreSQL.Repository(location.Parameters),
                _ => throw new ArgumentException(Resources.UnknownConnectionStringFormat),
            };
        }
    }
}
