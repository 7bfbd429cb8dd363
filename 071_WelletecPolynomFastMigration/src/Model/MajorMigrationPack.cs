/*
 * Runs the minor migrations packed inside a major-migration zip archive. Run unpacks the archive
 * beside itself and picks the packaged minor zips whose names appear in the requested list. For
 * each one it fills an execution folder with the executor files plus that minor's contents. It
 * then runs the minor as a child process, directly on Windows and through dotnet elsewhere. The
 * migration is recorded through the migration service only when the exit code is zero and stderr
 * had no non-empty line. Views may be dropped and restored around the process, a configuration
 * file may be staged and reverted on non-Windows hosts, and finally blocks remove every temporary
 * folder.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.FastMigration.Contracts;
using Welletec.Polynom.FastMigration.Contracts.Exceptions;
using Log = Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using System.Diagnostics;
using System.Text;
using WelletecEnvironment = Welletec.Polynom.Common.Environment;
using Process = System.Diagnostics.Process;

namespace Welletec.Polynom.FastMigration.Model;

/// <summary>
/// Представляет собой пакет мажор-миграции.
/// </summary>
internal class MajorMigrationPack
{
    /// <summary>
    /// The archive path needs a directory part, because Run unpacks next to the archive and
    /// otherwise throws.
    /// </summary>
    public MajorMigrationPack(string zipArchivePath, Version version, IMigrationService migrationService)
    {
        _zipArchivePath = zipArchivePath;
        _migrationService = migrationService;

        Version = version;
    }

    public Version Version { get; }

    /// <summary>
    /// minorMigrationNames works as a filter. Only minors that are both packaged and requested run,
    /// and a requested name with no matching zip is skipped without any message.
    /// </summary>
    public void Run(PolynomMigrationInfo polynomMigrationInfo, IEnumerable<string> minorMigrationNames)
    {
        // GetDirectoryName returns null for a root path, and that case becomes a
        // MigrationException.
        string? containerFolder = Path.GetDirectoryName(_zipArchivePath);

        if (containerFolder is null)
        {
            throw new MigrationException($"Не удалось получить путь до архива {_zipArchivePath}");
        }

        // The random suffix keeps this unpack folder apart from any other unpack folder in the
        // same directory.
        string unpackingPath = Path.Combine(containerFolder, $"Unpacking_{Guid.NewGuid()}");

        ZipTools.ExtractZipArchive(_zipArchivePath, unpackingPath);

        // The archive must contain a MinorMigrations folder of zips and a
        // FastMinorMigrationExecutor folder. Listing a missing folder throws.
        string migrationsFolder = Path.Combine(unpackingPath, "MinorMigrations");
        string minorMigrationExecutorFolder = Path.Combine(unpackingPath, "FastMinorMigrationExecutor");

        IEnumerable<string> zipPackages = GetFilesOfExtension(migrationsFolder, ".zip");

        // The execution folder sits inside the unpack folder, so deleting unpackingPath in the
        // finally also removes anything left of it.
        string executionFolder = Path.Combine(unpackingPath, $"Execution_{Guid.NewGuid()}");

        try
        {
            // Keys are the zip names without extension, ordered by path with the default string
            // comparer. For example, 1.0.10.zip sorts before 1.0.2.zip, because '1' comes before
            // '2' at the first differing character.
            Dictionary<string, string> migrationsZipPackagesForExecution = zipPackages
                .OrderBy(zip => zip)
                .ToDictionary(Path.GetFileNameWithoutExtension, x => x);

            // Intersect compares names exactly, with case sensitivity, and collapses duplicate
            // requested names, so each minor runs at most once.
            IEnumerable<string> migrationNamesForExecution =
                migrationsZipPackagesForExecution.Keys.Intersect(minorMigrationNames);

            foreach (string migrationName in migrationNamesForExecution)
            {
                string path = migrationsZipPackagesForExecution[migrationName];

                // The same execution folder path is reused for every minor.
                // RunMinorMigrationFromZip creates and deletes it each time, so no files carry
                // over from the previous minor.
                RunMinorMigrationFromZip(polynomMigrationInfo, executionFolder, path, minorMigrationExecutorFolder);
            }
        }
        finally
        {
            DeleteDirectoryWithRetry(unpackingPath);
        }
    }

    /// <summary>
    /// The parameter named unpackingPath receives the executor folder. Its top-level non-zip files
    /// are copied first, and then the minor archive is extracted into the same folder.
    /// </summary>
    private void RunMinorMigrationFromZip(PolynomMigrationInfo polynomMigrationInfo, string executionFolder,
        string zip, string unpackingPath)
    {
        Directory.CreateDirectory(executionFolder);

        // The zip name without extension is the migration identifier. It is used in logs and
        // passed to ApplyMigration.
        string fullNumber = Path.GetFileNameWithoutExtension(zip);

        foreach (var file in Directory.GetFiles(unpackingPath).Where(s => Path.GetExtension(s) != ".zip"))
        {
            string filename = Path.GetFileName(file);

            var newPath = Path.Combine(executionFolder, filename);
            File.Copy(file, newPath, overwrite: true);
        }

        ZipTools.ExtractZipArchive(zip, executionFolder);

        // Views are suspended before the process starts and restored in the finally whatever the
        // outcome. migrationSucceeded tells the restore step whether its own failure has to be
        // raised.
        IReadOnlyList<(string Name, string Definition)> suspendedViews = SuspendViewsIfRequired(executionFolder, fullNumber);
        bool migrationSucceeded = false;

        try
        {
            RunMinorMigrationProcess(polynomMigrationInfo, executionFolder, fullNumber);
            migrationSucceeded = true;
        }
        catch (Exception ex)
        {
            // The exception is logged and rethrown. The finally below still restores views and
            // deletes the folder before the exception leaves this method.
            Log.Logger.Current.Error(ex);
            throw;
        }
        finally
        {
            // The nested finally makes sure the execution folder is deleted even when restoring
            // views throws.
            try
            {
                RestoreSuspendedViews(suspendedViews, fullNumber, migrationSucceeded);
            }
            finally
            {
                DeleteDirectoryWithRetry(executionFolder);
            }
        }
    }

    /// <summary>
    /// Views are dropped only when three conditions hold: the packaged Welletec.Polynom.Sql.dll
    /// lacks the name GetDependentViews, some migration assembly other than Common contains
    /// ReorderTableColumns, and none contains GetObjectSpace. All three are raw byte searches for
    /// ASCII names. A null result means nothing was dropped. Any error is logged and the minor runs
    /// without dropping views.
    /// </summary>
    private IReadOnlyList<(string Name, string Definition)> SuspendViewsIfRequired(string executionFolder, string fullNumber)
    {
        try
        {
            string sqlAssembly = Path.Combine(executionFolder, "Welletec.Polynom.Sql.dll");

            // A missing Sql assembly also means nothing is dropped.
            if (!File.Exists(sqlAssembly) || ContainsBytes(sqlAssembly, Encoding.ASCII.GetBytes("GetDependentViews")))
            {
                return null;
            }

            // The Common assembly is excluded by a case-insensitive file-name comparison.
            List<string> migrationAssemblies = Directory.GetFiles(executionFolder, "Welletec.Polynom.Migration.*.dll")
                .Where(path => !string.Equals(Path.GetFileName(path), "Welletec.Polynom.Migration.Common.dll", StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (!migrationAssemblies.Any(path => ContainsBytes(path, Encoding.ASCII.GetBytes("ReorderTableColumns"))))
            {
                return null;
            }

            if (migrationAssemblies.Any(path => ContainsBytes(path, Encoding.ASCII.GetBytes("GetObjectSpace"))))
            {
                Log.Logger.Current.Warn($"Минор-миграция {fullNumber}: переупорядочивает колонки старой Welletec.Polynom.Sql, "
                         + "но работает через объектное пространство — представления не снимаются");
                return null;
            }

            // The name/definition pairs returned here are kept so that RestoreViews can recreate
            // the views afterwards.
            IReadOnlyList<(string Name, string Definition)> droppedViews = _migrationService.DropAllViews();

            Log.Logger.Current.Info($"Минор-миграция {fullNumber}: Welletec.Polynom.Sql.dll из архива минора не пересоздаёт "
                     + "зависимые представления. На время миграции сняты представления "
                     + $"({droppedViews.Count}): {string.Join(", ", droppedViews.Select(view => view.Name))}");

            return droppedViews;
        }
        catch (Exception ex)
        {
            // Only the message is logged, and the caller treats the null result as "nothing
            // dropped".
            Log.Logger.Current.Warn($"Минор-миграция {fullNumber}: не удалось снять представления, миграция запускается без этого: {ex.Message}");

            return null;
        }
    }

    /// <summary>
    /// A null or empty list means nothing was dropped, so there is nothing to do. A restore failure
    /// is thrown only after a successful migration. If the migration already failed, throwing here
    /// from inside the finally would replace that original exception.
    /// </summary>
    private void RestoreSuspendedViews(IReadOnlyList<(string Name, string Definition)> views, string fullNumber, bool migrationSucceeded)
    {
        if (views is null || views.Count == 0)
        {
            return;
        }

        try
        {
            _migrationService.RestoreViews(views);
            Log.Logger.Current.Info($"Минор-миграция {fullNumber}: представления восстановлены ({views.Count})");
        }
        catch (Exception exception)
        {
            Log.Logger.Current.Error($"Минор-миграция {fullNumber}: не удалось восстановить представления: {exception.Message}");

            if (migrationSucceeded)
            {
                throw new MigrationException($"Минор-миграция {fullNumber} выполнена, но представления не восстановлены: {exception.Message}");
            }
        }
    }

    /// <summary>
    /// Makes up to five attempts, one second apart. Because of the exception filter, only the fifth
    /// failure reaches the warning, and it is never rethrown. For example, a folder whose files are
    /// released two seconds later is deleted on the third attempt.
    /// </summary>
    private void DeleteDirectoryWithRetry(string path)
    {
        for (int attempt = 1; attempt <= 5; attempt++)
        {
            try
            {
                Directory.Delete(path, recursive: true);
                return;
            }
            catch (Exception exception) when (attempt == 5)
            {
                Log.Logger.Current.Warn($"Не удалось удалить временную папку ({path}): {exception.Message}");
            }
            catch
            {
                Thread.Sleep(1000);
            }
        }
    }

    /// <summary>
    /// Finds the executor, builds the platform-specific start info, runs the child to completion,
    /// and records the migration only on a clean finish.
    /// </summary>
    private void RunMinorMigrationProcess(PolynomMigrationInfo polynomMigrationInfo, string executionFolder, string fullNumber)
    {
        string executablePath = GetMinorMigrationExecutorPath(executionFolder);
        // Assembly logging is diagnostic only. On non-Windows hosts, the configuration scope
        // declared next is disposed when this method returns, after ApplyMigration, and that puts
        // the minor's configuration file back.
        LogExecutionAssemblies(executionFolder, fullNumber);

        using IDisposable? configurationFileScope = WelletecEnvironment.IsWindows
            ? null
            : PrepareMinorConfiguration(executionFolder, polynomMigrationInfo.StorageName, fullNumber);

        // These arguments are appended after the platform-specific part, so on Linux they follow
        // the dll path that dotnet expects first.
        string[] arguments =
        [
            "execute",
            $"-st={polynomMigrationInfo.StorageName}",
            $"-u={polynomMigrationInfo.UserName}",
            $"-psw={polynomMigrationInfo.Password}"
        ];

        ProcessStartInfo processStartInfo;

        if (!WelletecEnvironment.IsWindows)
        {
            // На Linux скрипт запуска нельзя выполнить через Process.Start напрямую,
            // поэтому стартовая информация собирается вручную и сборка запускается через dotnet
            string executionFile = Path.ChangeExtension(executablePath, "dll");
            // The executor sits at the top level of the execution folder, so this is the execution
            // folder itself.
            string? workingDirectory = Path.GetDirectoryName(executionFile);
            // This copy creates the StorageConfiguration.xml that the existence check below looks
            // for.
            CopyConfigurationToExecutionFolder(workingDirectory);

            processStartInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                FileName = "dotnet",
                WorkingDirectory = workingDirectory
            };
            // The dll path must be dotnet's first argument, ahead of the execute arguments.
            processStartInfo.ArgumentList.Add(executionFile);

            string configurationPath = Path.Combine(workingDirectory!, "StorageConfiguration.xml");

            if (File.Exists(configurationPath))
            {
                // The environment variable is set only when the staged copy really exists.
                processStartInfo.Environment["POLYNOM_STORAGE_CONFIGURATION"] = configurationPath;
                Log.Logger.Current.Info($"Минор-миграция {fullNumber}: POLYNOM_STORAGE_CONFIGURATION={configurationPath}");
            }
            else
            {
                Log.Logger.Current.Warn($"Минор-миграция {fullNumber}: копия конфигурации в каталоге запуска не создана, переменная POLYNOM_STORAGE_CONFIGURATION не передана");
            }

            string installPath = WelletecEnvironment.InstallPath;

            if (!string.IsNullOrWhiteSpace(installPath))
            {
                // The install path is passed on only when the platform reports one.
                processStartInfo.Environment["POLYNOM_INSTALL_PATH"] = installPath;
            }
        }
        else
        {
            // UseShellExecute must be false to redirect the streams. The other branch relies on
            // the default, which is false on .NET Core.
            processStartInfo = new ProcessStartInfo(executablePath)
            {
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
        }

        foreach (string argument in arguments)
        {
            processStartInfo.ArgumentList.Add(argument);
        }

        Process process = new Process { StartInfo = processStartInfo };

        var errorsStringBuilder = new StringBuilder();
        var outputStringBuilder = new StringBuilder();
        bool hadErrors = false;

        process.EnableRaisingEvents = true;

        // Data is null when the stream ends, so only real lines are collected.
        process.OutputDataReceived += (_, eventArgs) =>
        {
            if (eventArgs.Data is not null)
            {
                outputStringBuilder.AppendLine(eventArgs.Data);
            }
        };
        // hadErrors turns true at the first non-empty stderr line and never goes back. A warning
        // written to stderr therefore fails the migration even with exit code 0.
        process.ErrorDataReceived += (_, eventArgs) =>
        {
            if (hadErrors is false)
            {
                hadErrors = string.IsNullOrEmpty(eventArgs.Data) is false;
            }

            if (eventArgs.Data is not null)
            {
                errorsStringBuilder.AppendLine(eventArgs.Data);
            }
        };

        process.Start();
        // Asynchronous reading starts right after Start, so a full pipe cannot block the child
        // while this method waits.
        process.BeginErrorReadLine();
        process.BeginOutputReadLine();

        // The parameterless WaitForExit also waits for the asynchronous output handlers to finish,
        // so both builders are complete when it returns.
        process.WaitForExit();
        string standardOutput = outputStringBuilder.ToString();

        if (string.IsNullOrWhiteSpace(standardOutput) is false)
        {
            // The child's stdout is echoed to the console whether or not the child failed.
            Console.WriteLine(standardOutput);
        }

        if (process.ExitCode != 0 || hadErrors)
        {
            Log.Logger.Current.Error($"Ошибка применения миграции {fullNumber}, код завершения {process.ExitCode}");

            if (string.IsNullOrWhiteSpace(standardOutput) is false)
            {
                Log.Logger.Current.Error($"Стандартный вывод процесса минор-миграции {fullNumber}:{System.Environment.NewLine}{standardOutput}");
            }

            // The exception text contains all collected stderr lines.
            string errorMessage = $"Не удалось выполнить минор-миграцию {fullNumber}, процесс завершился с ошибкой: {errorsStringBuilder}";
            Log.Logger.Current.Error(errorMessage);
            throw new MigrationException(errorMessage);
        }

        // The migration is recorded only after the child finished cleanly.
        _migrationService.ApplyMigration(fullNumber);

        Log.Logger.Current.Info($"Применена миграция {fullNumber}");
    }

    /// <summary>
    /// Exactly one .exe must exist among the top-level files, counting the executor files and the
    /// minor's files together. Zero or several .exe files throw.
    /// </summary>
    private static string GetMinorMigrationExecutorPath(string executionFolder)
    {
        var exeFiles = GetFilesOfExtension(executionFolder, ".exe").ToList();

        if (exeFiles.Count > 1)
        {
            throw new MigrationException($"В пакете мажор-миграции больше одного исполняемого файла");
        }

        if (exeFiles.Count == 0)
        {
            throw new MigrationException($"В пакете мажор-миграции не найден исполняемый файл");
        }

        return exeFiles.First();
    }

    /// <summary>
    /// Only the top level is searched, and the extension is matched ordinally and case-sensitively,
    /// so A.ZIP does not match ".zip".
    /// </summary>
    private static IEnumerable<string> GetFilesOfExtension(string folderPath, string extension)
    {
        return Directory.GetFiles(folderPath).Where((file) => Path.GetExtension(file) == extension);
    }

    /// <summary>
    /// Returns null when no staging is needed or possible. Once a backup scope exists, it is
    /// returned on every later path, including the catch, so disposing it restores the original
    /// file. It first tries copying the platform file, and only then writes the file in the minor's
    /// own format.
    /// </summary>
    private static IDisposable? PrepareMinorConfiguration(string executionFolder, string storageName, string fullNumber)
    {
        MajorMigrationPack.ConfigurationFileScope? scope = null;

        try
        {
            if (MinorConfigurationProbe.HasConfigurationAssemblies(executionFolder) is false)
            {
                return null;
            }

            // When the minor's own assemblies already resolve the storage, nothing is changed.
            if (MinorConfigurationProbe.TryResolveStorage(executionFolder, storageName, out string status))
            {
                Log.Logger.Current.Info($"Минор-миграция {fullNumber}: сборки минора находят хранилище \"{storageName}\", конфигурация не требует подготовки");
                return null;
            }

            string minorStoragePath = MinorConfigurationProbe.GetStorageConfigurationPath(executionFolder);
            string platformConfigurationPath = WelletecEnvironment.StorageConfigurationFileName;

            Log.Logger.Current.Info($"Минор-миграция {fullNumber}: сборки минора не находят хранилище \"{storageName}\" ({status}). "
                     + $"Они читают конфигурацию из \"{minorStoragePath}\", платформа — из \"{platformConfigurationPath}\"");

            if (string.IsNullOrWhiteSpace(minorStoragePath))
            {
                Log.Logger.Current.Error($"Минор-миграция {fullNumber}: сборки минора не вернули путь к конфигурации хранилищ");
                return null;
            }

            // The backup is taken before any write to the minor's configuration path.
            scope = MajorMigrationPack.ConfigurationFileScope.Begin(minorStoragePath);

            // When both paths point to the same file there is nothing to copy, so the code goes
            // straight to writing the file in the minor's format.
            if (PathsEqual(minorStoragePath, platformConfigurationPath) is false)
            {
                File.Copy(platformConfigurationPath, minorStoragePath, overwrite: true);

                if (MinorConfigurationProbe.TryResolveStorage(executionFolder, storageName, out status))
                {
                    Log.Logger.Current.Info($"Минор-миграция {fullNumber}: конфигурация платформы скопирована в \"{minorStoragePath}\", хранилище найдено");
                    return scope;
                }

                Log.Logger.Current.Warn($"Минор-миграция {fullNumber}: сборки минора не читают копию конфигурации ({status}), записываю её в их формате");
            }

            // This is the fallback: the minor's assemblies serialize the platform's storage
            // settings themselves.
            IStorageConfiguration storageConfiguration = ConfigurationFactory.GetStorageConfiguration(storageName);
            MinorConfigurationProbe.WriteStorageConfiguration(executionFolder, storageConfiguration);

            if (MinorConfigurationProbe.TryResolveStorage(executionFolder, storageName, out status))
            {
                Log.Logger.Current.Info($"Минор-миграция {fullNumber}: конфигурация записана сборками минора в \"{minorStoragePath}\", хранилище найдено");
            }
            else
            {
                Log.Logger.Current.Error($"Минор-миграция {fullNumber}: не удалось подготовить конфигурацию для сборок минора: {status}");
            }

            return scope;
        }
        catch (Exception exception)
        {
            Log.Logger.Current.Error($"Минор-миграция {fullNumber}: ошибка подготовки конфигурации хранилищ: {exception}");
            return scope;
        }
    }

    /// <summary>
    /// Empty paths never count as equal. Full paths are compared case-insensitively only on
    /// Windows, so C:\Cfg\a.xml and c:\cfg\A.XML match there.
    /// </summary>
    private static bool PathsEqual(string first, string second)
    {
        if (string.IsNullOrWhiteSpace(first) || string.IsNullOrWhiteSpace(second))
        {
            return false;
        }

        StringComparison comparison = WelletecEnvironment.IsWindows
            ? StringComparison.OrdinalIgnoreCase
            : StringComparison.Ordinal;

        return string.Equals(Path.GetFullPath(first), Path.GetFullPath(second), comparison);
    }

    /// <summary>
    /// These infrastructure assemblies are reported for each minor and compared with the platform's
    /// own copies.
    /// </summary>
    private static readonly string[] InfrastructureAssemblies =
    [
        "Welletec.Polynom.Common.dll",
        "Welletec.Polynom.Tools.dll",
        "Welletec.Polynom.Sql.dll",
        "Welletec.Polynom.Engine.Orm.dll",
        "Welletec.Polynom.StorageService.dll",
        "Welletec.Polynom.FastMigration.Contracts.dll"
    ];

    /// <summary>
    /// Writes one diagnostic block listing the migration assemblies and the infrastructure
    /// assemblies. Each infrastructure file is marked missing, absent from the platform folder,
    /// identical, or different after a byte comparison. Any failure is downgraded to a warning.
    /// </summary>
    private static void LogExecutionAssemblies(string executionFolder, string fullNumber)
    {
        try
        {
            string platformFolder = AppContext.BaseDirectory;
            var lines = new StringBuilder();

            lines.AppendLine($"Минор-миграция {fullNumber}: сборки в каталоге запуска {executionFolder}");

            foreach (string path in Directory.GetFiles(executionFolder, "Welletec.Polynom.Migration.*.dll"))
            {
                lines.AppendLine($"  {Path.GetFileName(path)}: {GetVersionText(path)}, изменён {File.GetLastWriteTime(path):yyyy-MM-dd HH:mm}");
            }

            foreach (string infrastructure in InfrastructureAssemblies)
            {
                string path = Path.Combine(executionFolder, infrastructure);

                if (File.Exists(path) is false)
                {
                    lines.AppendLine($"  {infrastructure}: отсутствует");
                    continue;
                }

                string platformPath = Path.Combine(platformFolder, infrastructure);

                string comparison = !File.Exists(platformPath) ? "в каталоге платформы нет"
                    : FilesAreEqual(path, platformPath) ? "совпадает с платформой" : "ОТЛИЧАЕТСЯ от платформы";

                lines.Append($"  {infrastructure}: {GetVersionText(path)}, изменён {File.GetLastWriteTime(path):yyyy-MM-dd HH:mm}, {comparison}");

                switch (infrastructure)
                {
                    case "Welletec.Polynom.Common.dll":
                        // This check uses UTF-16 bytes because .NET stores string literals in
                        // metadata as UTF-16, while member names such as GetDependentViews are
                        // stored as single-byte text.
                        bool knowsConfigurationOverride = ContainsBytes(path, Encoding.Unicode.GetBytes("POLYNOM_STORAGE_CONFIGURATION"));
                        lines.Append($", знает POLYNOM_STORAGE_CONFIGURATION: {YesNo(knowsConfigurationOverride)}");
                        break;
                    case "Welletec.Polynom.Sql.dll":
                    case "Welletec.Polynom.Engine.Orm.dll":
                        bool supportsViewRefresh = ContainsBytes(path, Encoding.ASCII.GetBytes("GetDependentViews"));
                        lines.Append($", есть GetDependentViews: {YesNo(supportsViewRefresh)}");
                        break;
                }

                lines.AppendLine();
            }

            Log.Logger.Current.Info(lines.ToString());
        }
        catch (Exception exception)
        {
            Log.Logger.Current.Warn($"Не удалось собрать сведения о сборках минор-миграции {fullNumber}: {exception.Message}");
        }
    }

    /// <summary>
    /// The assembly version falls back to "?" when the file is not a loadable managed assembly. The
    /// file version is appended only when present.
    /// </summary>
    private static string GetVersionText(string path)
    {
        string assemblyVersion = "?";

        try
        {
            assemblyVersion = System.Reflection.AssemblyName.GetAssemblyName(path).Version?.ToString() ?? "?";
        }
        catch
        {
        }

        string? fileVersion = FileVersionInfo.GetVersionInfo(path).FileVersion;

        return string.IsNullOrEmpty(fileVersion) ? $"v{assemblyVersion}" : $"v{assemblyVersion} (файл {fileVersion})";
    }

    /// <summary>
    /// Comparing lengths first avoids reading both files when their sizes already differ.
    /// </summary>
    private static bool FilesAreEqual(string first, string second)
    {
        if (new FileInfo(first).Length != new FileInfo(second).Length)
        {
            return false;
        }

        return File.ReadAllBytes(first).AsSpan().SequenceEqual(File.ReadAllBytes(second));
    }

    /// <summary>
    /// The whole file is read into memory and searched for the raw byte sequence. The search
    /// ignores metadata structure.
    /// </summary>
    private static bool ContainsBytes(string path, byte[] pattern)
    {
        byte[] content = File.ReadAllBytes(path);

        return content.AsSpan().IndexOf(pattern) >= 0;
    }

    private static string YesNo(bool value) => value ? "да" : "НЕТ";

    /// <summary>
    /// Copies the platform storage configuration under two names into the working directory, into
    /// its Configurations subfolder and, when HOME is set, into a fixed folder below it. No copy is
    /// made without a source file or a working directory, and errors only produce a warning.
    /// </summary>
    private void CopyConfigurationToExecutionFolder(string? workingDirectory)
    {
        try
        {
            string source = WelletecEnvironment.StorageConfigurationFileName;

            if (string.IsNullOrWhiteSpace(workingDirectory) || File.Exists(source) is false)
            {
                return;
            }

            foreach (string name in new[] { "StorageConfiguration.xml", "Configuration.xml" })
            {
                File.Copy(source, Path.Combine(workingDirectory, name), overwrite: true);
            }

            string absoluteDirectory = Path.Combine(workingDirectory, "Configurations");
            Directory.CreateDirectory(absoluteDirectory);

            foreach (string name in new[] { "StorageConfiguration.xml", "Configuration.xml" })
            {
                File.Copy(source, Path.Combine(absoluteDirectory, name), overwrite: true);
            }

            string? homeFolder = System.Environment.GetEnvironmentVariable("HOME");

            if (string.IsNullOrWhiteSpace(homeFolder) is false)
            {
                string homeConfigurationPath = Path.Combine(homeFolder, ".local", "share", "welletec", "polynom", "Server");
                Directory.CreateDirectory(homeConfigurationPath);
                File.Copy(source, Path.Combine(homeConfigurationPath, "StorageConfiguration.xml"), overwrite: true);
                File.Copy(source, Path.Combine(homeConfigurationPath, "Configuration.xml"), overwrite: true);
            }
        }
        catch (Exception exception)
        {
            Log.Logger.Current.Warn($"Не удалось скопировать конфигурацию в каталог запуска миграции: {exception.Message}");
        }
    }

    private readonly string _zipArchivePath;

    private readonly IMigrationService _migrationService;

    /// <summary>
    /// Файл конфигурации хранилищ на время минор-миграции: после неё возвращает исходное содержимое
    /// или убирает файл, если его не было.
    /// </summary>
    private sealed class ConfigurationFileScope : IDisposable
    {
        /// <summary>
        /// The backup sits next to the configuration file under the same name plus this suffix.
        /// </summary>
        private const string BackupSuffix = ".before-minor-migration";

        private readonly string _path;

        private readonly string? _backupPath;

        private ConfigurationFileScope(string path, string? backupPath)
        {
            _path = path;
            _backupPath = backupPath;
        }

        /// <summary>
        /// Creates the parent folder if needed and backs up an existing file. A null backup path
        /// means no file existed, so Dispose deletes whatever the migration created.
        /// </summary>
        public static ConfigurationFileScope? Begin(string path)
        {
            string? folder = Path.GetDirectoryName(path);

            if (string.IsNullOrEmpty(folder) is false)
            {
                Directory.CreateDirectory(folder);
            }

            string? backupPath = null;

            if (File.Exists(path))
            {
                backupPath = path + BackupSuffix;
                File.Copy(path, backupPath, overwrite: true);
            }

            return new ConfigurationFileScope(path, backupPath);
        }

        /// <summary>
        /// Restores the backup and removes it, or deletes a file that did not exist before.
        /// Failures are only logged, so Dispose never throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_backupPath is not null)
                {
                    File.Copy(_backupPath, _path, overwrite: true);
                    File.Delete(_backupPath);
                }
                else if (File.Exists(_path))
                {
                    File.Delete(_path);
                }
            }
            catch (Exception exception)
            {
                Log.Logger.Current.Warn($"Не удалось вернуть исходное состояние файла конфигурации \"{_path}\": {exception.Message}");
            }
        }
    }
}
