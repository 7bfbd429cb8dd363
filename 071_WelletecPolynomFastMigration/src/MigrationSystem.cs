using Welletec.Polynom.FastMigration.Contracts.Xml;

namespace Welletec.Polynom.FastMigration;

/// <summary>
/// Database-side operations behind the migration process, kept internal to this assembly.
/// </summary>
internal interface IMigrationService
{
    bool HasUnappliedMigrations { get; }

    void EnsureMigrationHistoryTable();

    void ApplyMigration(string fullNumber);

    Version GetPolynomVersion();

    IList<string> GetMigrationHistory();

    void SetPolynomVersion(Version newVersion);

    MigrationXmlDto GetMigrationXmlInfo();

    void CheckDotNetVersions(IEnumerable<string> dotNetVersions);

    /// <summary>
    /// Returns every dropped view as (schema, name) so that the same list can be passed to
    /// RestoreViews afterwards.
    /// </summary>
    IReadOnlyList<(string Schema, string Name)> DropAllViews();

    void RestoreViews(IReadOnlyList<(string Schema, string Name)> views);
}

/// <summary>
/// Управляет процессом миграции.
/// </summary>
public interface IMigrationSystem
{
    /// <summary>
    /// Обновляет БД до актуального состояния.
    /// </summary>
    void Run();

    /// <summary>
    /// Возвращает <c>true</c> если есть не применённые миграции.
    /// </summary>
    bool HasUnappliedMigrations { get; }

    /// <summary>
    /// Проверяет версии .NET сборок на совместимость.
    /// </summary>
    void CheckDotNetVersions();

    /// <summary>
    /// Информация о миграциях из встроенного файла <c>migration.xml</c>.
    /// </summary>
    MigrationXmlDto GetMigrationXmlInfo();
}
