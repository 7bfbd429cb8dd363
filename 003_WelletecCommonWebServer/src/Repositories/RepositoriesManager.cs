/*
 * Runs top-level operations on a database repository described by a RepositoryLocation: reporting
 * its status, creating it, updating it, and importing or exporting its data. Each call builds a
 * fresh manager through RepositoryManagerFactory, chosen by provider, and hands the work to it.
 * Status compares the stored version with Versions.Current. Import and export choose a route by
 * the other location's provider: "file" goes through the embedded intermediate XML schema and the
 * archive, and any other value passes the other location to the manager. Progress messages with
 * UTC timestamps are reported around each step when a progress sink is given.
 */
using Welletec.Data;
using Welletec.Extensions;

namespace Welletec.Common.Web.Server.Repositories;

/// <summary>
/// Менеджер репозитариев баз данных.
/// </summary>
internal static class RepositoriesManager
{

	/// <summary>
	/// Возвращает статус репозитария:
	/// RepositoryStatus.UpdateRequired - необходимо обновление;
	/// RepositoryStatus.Ok - репозитарий существует и не требует обновления;
	/// RepositoryStatus.NotCreated - репозитарий не создан;
	/// RepositoryStatus.CorruptedOrEmpty - репозитарий повреждён или пуст.
	/// </summary>
	public static RepositoryStatus GetRepositoryStatus(
		RepositoryLocation location)
	{
		// The factory throws for a null location or an unknown provider, so the status check stops
		// there in those cases.
		var rm = RepositoryManagerFactory.Create(location);
		var versionRepository = rm.GetVersion();

		// репозиторий не создан
		if (versionRepository.Major == -1)
			return RepositoryStatus.NotCreated;

		// репозиторий повреждён или пуст
		if (versionRepository.Major == 0)
			return RepositoryStatus.CorruptedOrEmpty;

		if (versionRepository.CompareTo(Versions.Current) < 0)
			return RepositoryStatus.UpdateRequired;

		// репозиторий существует и не требует обновления
		return RepositoryStatus.Ok;
	} // GetRepositoryStatus(RepositoryLocation)

	/// <summary>
	/// Возвращает статус репозитария:
	/// RepositoryStatus.UpdateRequired - необходимо обновление;
	/// RepositoryStatus.Ok - репозитарий существует и не требует обновления;
	/// RepositoryStatus.NotCreated - репозитарий не создан;
	/// RepositoryStatus.CorruptedOrEmpty - репозитарий повреждён или пуст.
	/// </summary>
	public static async Task<RepositoryStatus> GetRepositoryStatusAsync(
		RepositoryLocation location,
		CancellationToken cancellationToken = default)
	{
		var rm = RepositoryManagerFactory.Create(location);
		// Mirrors GetRepositoryStatus step for step, so both methods must be changed together.
		var versionRepository = await rm.GetVersionAsync(cancellationToken);

		// репозиторий не создан
		if (versionRepository.Major == -1)
			return RepositoryStatus.NotCreated;

		// репозиторий повреждён или пуст
		if (versionRepository.Major == 0)
			return RepositoryStatus.CorruptedOrEmpty;

		if (versionRepository.CompareTo(Versions.Current) < 0)
			return RepositoryStatus.UpdateRequired;

		// репозиторий существует и не требует обновления
		return RepositoryStatus.Ok;
	} // GetRepositoryStatusAsync(RepositoryLocation, CancellationToken)

	/// <summary>
	/// Создание репозитария.
	/// </summary>
	public static void CreateRepository(
		RepositoryLocation location,
		IProgress<string>? progress)
	{
		if (location is null)
			throw new ArgumentNullException(nameof(location));

		// Timestamps are written as day-month-two-digit-year, then hours-minutes-seconds, joined
		// by an underscore.
		progress?.Report("Создание базы данных начато: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
		progress?.Report("Строка соединения с базой данных: : " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
		var rm = RepositoryManagerFactory.Create(location);
		// The completion message is reported only if Create returns without throwing.
		rm.Create();
		progress?.Report("Создание базы данных завершено: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
	} // CreateRepository(RepositoryLocation, IProgress<string>?)

	/// <summary>
	/// Обновление репозитария до последней версии.
	/// </summary>
	public static void UpdateRepository(
		RepositoryLocation location,
		IProgress<string>? progress)
	{
		if (location is null)
			throw new ArgumentNullException(nameof(location));

		progress?.Report("Обновление базы данных начато: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
		progress?.Report("Строка соединения с базой данных: : " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
		var rm = RepositoryManagerFactory.Create(location);
		// The target version is chosen by the manager itself; this method only logs around the
		// call.
		rm.Update();
		progress?.Report("Обновление базы данных завершено: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
	} // UpdateRepository(RepositoryLocation, IProgress<string>?)

	/// <summary>
	/// Импортирование данных из указанного репозитария.
	/// </summary>
	public static void ImportRepository(
		RepositoryLocation location,
		RepositoryLocation fromLocation,
		IProgress<string>? progress)
	{
		if (location is null)
			throw new ArgumentNullException(nameof(location));

		progress?.Report("Импорт запущен: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
		progress?.Report("Строка соединения с базой данных: " + DbConnectionStringBuilder.Parse(location).ToString("MP"));

		// The schema is built for the destination's provider, location.Provider, so the archive is
		// loaded with table definitions for the database being filled. The Root! assumes the
		// resource has a root element.
		var schemaText = AssemblyExtensions.GetTextResource(System.Reflection.Assembly.GetExecutingAssembly(), "Repositories\\IntermediateSchema.xml");
		var schemaXmlElement = System.Xml.Linq.XDocument.Parse(schemaText).Root!;
		var schema = new SqlDatabaseIntermediateSchema(schemaXmlElement, location.Provider);
		// The provider compare is exact, and for "file" the Parameters hold the archive path
		// rather than a connection string.
		if (fromLocation.Provider == "file")
		{
			progress?.Report("Импорт данных из файла: " + fromLocation.Parameters);
			SqlDatabaseIntermediateArchive.Load(
				location,
				fromLocation.Parameters,
				schema,
				progress);
		}
		else
		{
			progress?.Report("Импорт данных из базы данных: " + DbConnectionStringBuilder.Parse(fromLocation).ToString("MP"));
			var rm = RepositoryManagerFactory.Create(location);
			// The destination's manager pulls the data from the source location.
			rm.Import(fromLocation);
		}
		progress?.Report("Импорт завершён: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
	} // ImportRepository(RepositoryLocation, RepositoryLocation, IProgress<string>?)

	/// <summary>
	/// Экспортирование данных в указанный репозитария.
	/// </summary>
	public static void ExportRepository(
		RepositoryLocation location,
		RepositoryLocation toLocation,
		IProgress<string>? progress)
	{
		if (location is null)
			throw new ArgumentNullException(nameof(location));

		progress?.Report("Экспорт запущен: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
		progress?.Report("Строка соединения с базой данных: " + DbConnectionStringBuilder.Parse(location).ToString("MP"));

		if (toLocation.Provider == "file")
		{
			// формирование промежуточной схемы БД
			progress?.Report("Экспорт данных в файл: " + toLocation.Parameters);
			// Here the schema is built from the source's provider, because the data is read from
			// location and written to the file.
			var schemaText = AssemblyExtensions.GetTextResource(System.Reflection.Assembly.GetExecutingAssembly(), "Repositories\\IntermediateSchema.xml");
			var schemaXmlElement = System.Xml.Linq.XDocument.Parse(schemaText).Root!;
			var schema = new SqlDatabaseIntermediateSchema(schemaXmlElement, location.Provider);
			SqlDatabaseIntermediateArchive.Save(
				location,
				toLocation.Parameters,
				schema,
				progress);
		}
		else
		{
			progress?.Report("Экспорт данных в базу данных: " + DbConnectionStringBuilder.Parse(toLocation).ToString("MP"));
			var rm = RepositoryManagerFactory.Create(location);
			// The source's manager pushes its data to the destination location.
			rm.Export(toLocation);
		}
		progress?.Report("Экспорт завершён: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
	} // ExportRepository(RepositoryLocation, RepositoryLocation, IProgress<string>?)

} // class RepositoriesManager
