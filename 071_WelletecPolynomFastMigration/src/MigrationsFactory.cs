using Welletec.Polynom.FastMigration.Contracts;
using Welletec.Polynom.Sql;

namespace Welletec.Polynom.FastMigration
{
    /// <summary>
    /// Фабрика для миграционной системы.
    /// </summary>
    public static class MigrationsFactory
    {
        /// <summary>
        /// Создает экземпляр <see cref="IMigrationSystem"/>.
        /// </summary>
        /// <param name="polynomMigrationInfo"><see cref="PolynomMigrationInfo"/>.</param>
        /// <returns><see cref="IMigrationSystem"/>.</returns>
        public static IMigrationSystem CreateMigrationSystem(PolynomMigrationInfo polynomMigrationInfo)
        {
            // A new MigrationSystem is built on every call, and each one opens its own SQL
            // connection from the given info.
            return new MigrationSystem(polynomMigrationInfo);
        }
    }
}
