/*
 * Routes repository operations to a pluggable engine chosen by the location's provider string.
 * Initialize finds engine types in matching assemblies, creates them and stores them in a shared
 * list. Every other method looks up its engine in that list, so Initialize must run first. Version
 * queries feed the status check. Create, update, import and export get a manager from the engine
 * and report start and end messages with UTC timestamps to an optional progress sink. For import
 * and export, the provider "file" marks an archive path that is handled through an intermediate
 * XML schema.
 */
using System;
using System.Collections.Generic;
using Serilog;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Welletec.Data;
using Welletec.Extensions;
using System.Threading.Tasks;
using System.Threading;
using Welletec.Common.Web.Repositories;

namespace Welletec.Common.Web.Repositories
{
    public static class RepositoriesManager
    {
        /// <summary>
        /// Empty until Initialize runs; until then every lookup finds no engine and throws
        /// InvalidOperationException.
        /// </summary>
        private static readonly List<IRepositoryEngine> _Engines = new List<IRepositoryEngine>();

        /// <summary>
        /// Clears the list before refilling it, so a second call discovers the engines again
        /// instead of adding duplicates. DiscoverEngines is a lazy iterator, so AddRange runs the
        /// whole discovery here, and errors from reflection or constructors surface from this call.
        /// </summary>
        public static void Initialize()
        {
            _Engines.Clear();
            _Engines.AddRange(DiscoverEngines());
            if (_Engines.Count == 0) 
            {
                throw new InvalidOperationException(Resources.FailedToFindAnySupportedDatabases);
            }                   
        }

        /// <summary>
        /// Builds a new list on each access, in discovery order; two engines that report the same
        /// provider both appear.
        /// </summary>
        public static IReadOnlyList<string> SupportedProviders => _Engines.Select(item => item.Provider).ToList();

        /// <summary>
        /// GetRepositoryManager checks the location and picks the engine, so null or unknown
        /// providers throw before any version is read.
        /// </summary>
        public static VersionInfo GetRepositoryVersion(RepositoryLocation location)
        {
            var manager = GetRepositoryManager(location);
            return manager.GetVersion();
        }

        public static async Task<VersionInfo> GetRepositoryVersionAsync(RepositoryLocation location, CancellationToken cancellationToken = default)
        {
            var manager = GetRepositoryManager(location);
            return await manager.GetVersionAsync(cancellationToken);
        }

        /// <summary>
        /// Maps the reported version to a status: Major -1 gives Empty and Major 0 gives Initial.
        /// Otherwise anything that compares below Versions.Current needs an update. A version equal
        /// to or above Current counts as Actual.
        /// </summary>
        public static RepositoryStatus GetRepositoryStatus(RepositoryLocation location)
        {
            var current = GetRepositoryVersion(location);
            if (current.Major == -1) 
            {
                return RepositoryStatus.Empty;
            }
            if (current.Major == 0) 
            {
                return RepositoryStatus.Initial;
            }
            if (current.CompareTo(Versions.Current) < 0) 
            {
                return RepositoryStatus.RequireUpdate;
            }
            return RepositoryStatus.Actual;
        }

        /// <summary>
        /// Async copy of GetRepositoryStatus with the same mapping; the two must be changed
        /// together.
        /// </summary>
        public static async Task<RepositoryStatus> GetRepositoryStatusAsync(RepositoryLocation location, CancellationToken cancellationToken = default)
        {
            var current = await GetRepositoryVersionAsync(location, cancellationToken);
            if (current.Major == -1) 
            {
                return RepositoryStatus.Empty;
            }
            if (current.Major == 0) 
            {
                return RepositoryStatus.Initial;
            }
            if (current.CompareTo(Versions.Current) < 0) 
            {
                return RepositoryStatus.RequireUpdate;
            }
            return RepositoryStatus.Actual;
        }

        /// <summary>
        /// Hands back a live repository rather than a manager. When no engine matches, it throws
        /// FailedToConnectToDatabase, whereas GetRepositoryManager throws DataBaseTypeNotSupported
        /// in the same case.
        /// </summary>
        public static IRepository OpenRepository(RepositoryLocation location)
        {
            if (location == null) 
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (location.Provider == null) 
            {
                throw new InvalidOperationException(Welletec.Resources.UnknownConnectionStringFormat);
            }
            // Compares provider strings with == (ordinal, case-sensitive); if several engines
            // share a provider, the first discovered wins.
            var engine = _Engines.FirstOrDefault(item => item.Provider == location.Provider);
            if (engine == null) 
            {
                throw new InvalidOperationException(Welletec.Resources.FailedToConnectToDatabase);
            }
            return engine.OpenRepository(location.Parameters);
        }

        /// <summary>
        /// Progress may be null. DbConnectionStringBuilder.Parse is only called when progress is
        /// given, so with null progress a location that Parse would reject reaches the manager
        /// directly.
        /// </summary>
        public static void CreateRepository(RepositoryLocation location, IProgress<string> progress)
        {
            if (location == null) 
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (progress != null) progress.Report("Создание базы данных начато: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
            if (progress != null) progress.Report("Строка соединения с базой данных: : " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            var manager = GetRepositoryManager(location);
            manager.Create();
            // Reported only if Create returns without throwing, so a missing completion message
            // means creation failed.
            if (progress != null) progress.Report("Создание базы данных завершено: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));             
        }

        /// <summary>
        /// Async counterpart of CreateRepository; the token goes only to CreateAsync, and progress
        /// reports are not cancellable.
        /// </summary>
        public static async Task CreateRepositoryAsync(RepositoryLocation location, IProgress<string> progress = null, CancellationToken cancellationToken = default)
        {
            if (location == null) 
            {
                throw new ArgumentNullException(nameof(location));
            }
            progress?.Report("Создание базы данных начато: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
            progress?.Report("Строка соединения с базой данных: : " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            var manager = GetRepositoryManager(location);
            await manager.CreateAsync(cancellationToken);
            progress?.Report("Создание базы данных завершено: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));        
        }

        /// <summary>
        /// Same shape as CreateRepository, but calls the manager's Update.
        /// </summary>
        public static void UpdateRepository(RepositoryLocation location, IProgress<string> progress)
        {
            if (location == null) 
            {
                throw new ArgumentNullException(nameof(location));
            }          
            if (progress != null) progress.Report("Обновление базы данных начато: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
            if (progress != null) progress.Report("Строка соединения с базой данных: : " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            var manager = GetRepositoryManager(location);
            manager.Update();          
            if (progress != null) progress.Report("Обновление базы данных завершено: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
        }

        /// <summary>
        /// Async counterpart of UpdateRepository; the cancellation token is passed only to
        /// UpdateAsync.
        /// </summary>
        public static async Task UpdateRepositoryAsync(RepositoryLocation location, IProgress<string> progress = null, CancellationToken cancellationToken = default)
        {
            if (location == null) 
            {
                throw new ArgumentNullException(nameof(location));
            }
            progress?.Report("Обновление базы данных начато: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
            progress?.Report("Строка соединения с базой данных: : " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            var manager = GetRepositoryManager(location);
            await manager.UpdateAsync(cancellationToken);
            progress?.Report("Обновление базы данных завершено: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
        }

        /// <summary>
        /// Fills location from fromLocation. When fromLocation's provider is "file", its Parameters
        /// is an archive path loaded through SqlDatabaseIntermediateArchive. Otherwise the target's
        /// manager pulls the data from fromLocation.
        /// </summary>
        public static void ImportRepository(RepositoryLocation location, RepositoryLocation fromLocation, IProgress<string> progress = null)
        {
            if (location == null) 
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (progress != null) progress.Report("Импорт запущен: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
            if (progress != null) progress.Report("Строка соединения с базой данных: " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            var schemaText = Assembly.GetExecutingAssembly().GetTextResource("IntermediateSchema.xml");
            var schemaDoc = XDocument.Parse(schemaText);
            // The schema is built for the target's provider, because the archive data is written
            // into the target database.
            var schema = new SqlDatabaseIntermediateSchema(schemaDoc.Root, location.Provider);
            if (fromLocation.Provider == "file")
            {
                if (progress != null) progress.Report("Импорт данных из файла: " + fromLocation.Parameters);
                SqlDatabaseIntermediateArchive.Load(location, fromLocation.Parameters, schema, progress);
            }
            else 
            {
                if (progress != null) progress.Report("Импорт данных из базы данных: " + DbConnectionStringBuilder.Parse(fromLocation).ToString("MP"));
                var manager = GetRepositoryManager(location);
                manager.Import(fromLocation);
            }
            if (progress != null) progress.Report("Импорт завершён: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
        }

        /// <summary>
        /// Copies location into toLocation: either saved as an archive at toLocation.Parameters
        /// when its provider is "file", or pushed to another database by the source's manager.
        /// </summary>
        public static void ExportRepository(RepositoryLocation location, RepositoryLocation toLocation, IProgress<string> progress = null)
        {
            if (location == null) 
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (progress != null) progress.Report("Экспорт запущен: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
            if (progress != null) progress.Report("Строка соединения с базой данных: " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            if (toLocation.Provider == "file")
            {
                if (progress != null) progress.Report("Экспорт данных в файл: " + toLocation.Parameters);
                var schemaText = Assembly.GetExecutingAssembly().GetTextResource("IntermediateSchema.xml");
                var schemaDoc = XDocument.Parse(schemaText);
                // Here the schema takes the source's provider, since the data is read out of
                // location.
                var schema = new SqlDatabaseIntermediateSchema(schemaDoc.Root, location.Provider);
                SqlDatabaseIntermediateArchive.Save(location, toLocation.Parameters, schema, progress);
            }
            else 
            {
                if (progress != null) progress.Report("Экспорт данных в базу данных: " + DbConnectionStringBuilder.Parse(toLocation).ToString("MP"));
                var manager = GetRepositoryManager(location);
                manager.Export(toLocation);
            }
            if (progress != null) progress.Report("Экспорт завершён: " + DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss"));
        }

        private static IEnumerable<IRepositoryEngine> DiscoverEngines()
        {
            // The prefix ends with a dot, so this library's own assembly
            // ("Welletec.Common.Web.Repositories, Version=…") is excluded and only engine
            // assemblies such as "Welletec.Common.Web.Repositories.X" match.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(item => item.FullName?.StartsWith("Welletec.Common.Web.Repositories.") ?? false).ToList();
            // The disk scan runs only when no matching assembly is loaded at all; if even one is
            // loaded, other engine DLLs on disk are not loaded.
            if (assemblies.Count == 0)
            {
                // для iis не подгружает зависимые борках в CurrentDomain
                var files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Welletec.Common.Web.Repositories.*.dll");
                foreach (var file in files)
                {
                    try
                    {
                        var assembly = Assembly.LoadFrom(file);                      
                        assemblies.Add(assembly);
                    }
                    catch (Exception ex)
                    {
                        // A DLL that fails to load is logged and skipped, so discovery continues
                        // with the rest.
                        Log.Error(ex, "Не удалось загрузить библиотеку {Assembly}", file);
                    }
                }

            }
            foreach (var assembly in assemblies)
            {
                // Keeps only concrete classes that implement IRepositoryEngine; exceptions from
                // GetTypes are not caught and end the discovery.
                var types = assembly.GetTypes().Where(item => { return typeof(IRepositoryEngine).IsAssignableFrom(item) && item != null && !item.IsAbstract && !item.IsInterface; });
                foreach (var type in types)
                {
                    // Activator.CreateInstance needs a public parameterless constructor on each
                    // engine type.
                    yield return (IRepositoryEngine)Activator.CreateInstance(type);
                }
            }
        }

        /// <summary>
        /// Shared by the version, create, update, import and export paths. It validates the
        /// location, picks the first engine with a matching provider and asks it for a manager
        /// bound to location.Parameters.
        /// </summary>
        private static IRepositoryManager GetRepositoryManager(RepositoryLocation location)
        {
            if (location == null) 
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (location.Provider == null) 
            {
                throw new InvalidOperationException(Welletec.Resources.UnknownConnectionStringFormat);
            }
            var engine = _Engines.FirstOrDefault(item => item.Provider == location.Provider);
            if (engine == null) 
            {
                throw new InvalidOperationException(Welletec.Resources.DataBaseTypeNotSupported);
            }
            return engine.GetManager(location.Parameters);
        }
    }
}
