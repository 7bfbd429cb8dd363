/*
 * Builds an ordered list of directories to search for assemblies, keeps it in a named AppDomain
 * data slot so it is shared across the process, and loads missing assemblies from those
 * directories through the AssemblyResolve event. The static constructor seeds the list once per
 * domain and appends a shared-library directory to the process PATH. Activate must be called to
 * subscribe the handler, and a second domain flag keeps it from being subscribed twice.
 * AddProbingPath extends the shared list in place, while GetAssembly, GetAssemblyPath and the
 * handler probe it in order, and the first match wins.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Welletec;

[SuppressMessage("Minor Code Smell", "S1118:Utility classes should not have public constructors", Justification = "<Pending>")]
internal static class AssemblyResolver
{
    /// <summary>
    /// The list lives in AppDomain data, so any later run of this constructor in the same domain
    /// finds it set and returns early without rebuilding it or editing PATH again.
    /// </summary>
    static AssemblyResolver()
    {
        if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) != null)
            return;

        List<string> list = GetDefaultPaths();
        AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, list);

        // Добавляем путь до общих библиотек
        // ДАННЫЙ КОД - ВРЕМЕННОЕ РЕШЕНИЕ

        string? subpath = list.Find(item => item.Contains($"{Path.DirectorySeparatorChar}common") || item.Contains($"{Path.DirectorySeparatorChar}Common"));
        string path = Environment.GetEnvironmentVariable(SYSTEM_PATH) ?? string.Empty;
        // Only the first probing path containing a separator followed by "common" or "Common" is
        // used; "Commons" also matches. It is appended only when PATH does not already contain it,
        // and only for this process.
        if (!string.IsNullOrEmpty(subpath) && !path.Contains(subpath))
        {
            // ВНИМАНИЕ !!!
            // Небезопасно, так как PATH после этого действия будет являться комбинацией путей из Environment.SpecialFolder.System и Environment.SpecialFolder.User
#pragma warning disable CA1416 // Проверка совместимости платформы
            Environment.SetEnvironmentVariable(SYSTEM_PATH, path + ";" + subpath, EnvironmentVariableTarget.Process);
#pragma warning restore CA1416 // Проверка совместимости платформы
        }
    }

    /// <summary>
    /// Подключение обработчика потерянных сборок.
    /// </summary>
    public static void Activate()
    {
        if (_IsActive)
            return;

        // Another copy of this class already subscribed in this domain, so only the local flag is
        // set; subscribing again would make each missed assembly be probed twice.
        if (AppDomain.CurrentDomain.GetData(ACTIVATION_DATA_NAME) != null)
            _IsActive = true;
        else
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            AppDomain.CurrentDomain.SetData(ACTIVATION_DATA_NAME, true);

            _IsActive = true;
        }
    }

    /// <summary>
    /// Добавление дополнительного пути для поиска.
    /// </summary>
    /// <param name="path">Дополнительный путь.</param>
    public static void AddProbingPath(string? path)
    {
        // The list is changed in place, so new paths are seen by the handler and by GetAssembly
        // without storing it again.
        var list = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
        if (list == null)
        {
            // Приватные пути загрузки сборок не были инициализированы. Тут что-то не так.
            // И на всякий случай проинициализируем.
            list = GetDefaultPaths();
            AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, list);
        }

        if (string.IsNullOrEmpty(path))
            return;

        // List.Contains compares strings ordinally and case-sensitively, so the same directory
        // with different casing is added twice.
        if (list.Contains(path))
            return;

        list.Add(path);
    }

    /// <summary>
    /// Загрузка сборки.
    /// </summary>
    /// <param name="assemblyFileName">Имя файла сборки без пути к нему.</param>
    /// <returns>Загруженная или <see langword="null"/>.</returns>
    public static Assembly? GetAssembly(string? assemblyFileName)
    {
        if (string.IsNullOrEmpty(assemblyFileName))
            return null;

        var list = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
        // When the slot is empty, defaults are built for this call only and not stored, unlike in
        // AddProbingPath.
        if (list == null)
            list = GetDefaultPaths();

        // The order decides precedence: the directory of this library is tried before the shared
        // directories, and the first file that loads is returned.
        foreach (string path in list)
        {
            Assembly? loaded = TryLoadAssembly(Path.Combine(path, assemblyFileName));
            if (loaded != null)
                return loaded;
        }

        return null;
    }

    /// <summary>
    /// Walks the same list as GetAssembly but only checks that the file exists, so it returns a
    /// path without loading or validating the file.
    /// </summary>
    public static string? GetAssemblyPath(string? assemblyFileName)
    {
        if (string.IsNullOrEmpty(assemblyFileName))
            return null;

        var list = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
        if (list == null)
            list = GetDefaultPaths();

        foreach (string path in list)
        {
            string fullpath = Path.Combine(path, assemblyFileName);
            if (File.Exists(fullpath))
                return fullpath;
        }

        return null;
    }

    private static List<string> GetDefaultPaths()
    {
        List<string> paths = [];

        // Путь до текущей сборки (библиотеки)
        string? assemblyPath = Assembly.GetExecutingAssembly().Location;
        if (!string.IsNullOrEmpty(assemblyPath))
            paths.Add(Path.GetDirectoryName(assemblyPath)!);

        // Пути до общих библиотек и библиотек, использующих их
        string? target = Environment.GetEnvironmentVariable(WELLETEC_ENV, EnvironmentVariableTarget.Machine);
        // The machine-level variable takes priority, and the process-level value is the fallback.
        if (string.IsNullOrEmpty(target))
            target = Environment.GetEnvironmentVariable(WELLETEC_ENV);

        // Если переменная окружения "WELLETEC_INSTALL_PATH" не установлена,
        // то пробуем реализовать динамический поиск пути
        // ВНИМАНИЕ!!! ВРЕМЕННОЕ РЕШЕНИЕ. 
        if (string.IsNullOrEmpty(target))
        {
            // Walks up through the ancestors of the application base directory. The first one
            // holding a commons folder, capitalized on Windows and lowercase elsewhere, becomes
            // the install root.
            DirectoryInfo? parent = Directory.GetParent(AppContext.BaseDirectory);
            while (parent != null)
            {
                string subpath = Path.Combine(parent.FullName,
                    RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? COMMONS_DIR_NAME_WINDOWS : COMMONS_DIR_NAME_UNIX);

                if (Directory.Exists(subpath))
                {
                    target = parent.FullName;
                    break;
                }

                parent = Directory.GetParent(parent.FullName);
            }

            // When no root is found, the list holds at most the directory of this library.
            if (string.IsNullOrEmpty(target))
                return paths;
        }

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME));
            // Culture folders are named both in full, such as "ru-RU", and by two letters, such as
            // "ru", so satellite assemblies are found under either name.
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, CultureInfo.CurrentUICulture.Name));
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
            if (Environment.Is64BitProcess)
                paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, "x64"));
            else
                paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, "x86"));

            // The native runtime folder is added only when a runtimes directory exists, and its
            // name is picked by process bitness.
            if (Directory.Exists(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, "runtimes")))
            {
                if (Environment.Is64BitProcess)
                    paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, "runtimes", "win-x64", "native"));
                else
                    paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, "runtimes", "win-x86", "native"));
            }

            paths.Add(Path.Combine(target, "Polynom", "Bin", "Client", FRAMEWORK_DIR_NAME));
            paths.Add(Path.Combine(target, "Polynom", "Bin", "Client", FRAMEWORK_DIR_NAME, CultureInfo.CurrentUICulture.Name));
            // This client folder uses the three-letter language name, such as "rus", instead of
            // the two-letter one used above.
            paths.Add(Path.Combine(target, "Polynom", "Bin", "Client", FRAMEWORK_DIR_NAME, CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName));

            paths.Add(Path.Combine(target, "Vertical"));
        }
        else
        {
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_UNIX, FRAMEWORK_DIR_NAME));
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_UNIX, FRAMEWORK_DIR_NAME, CultureInfo.CurrentUICulture.Name));
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_UNIX, FRAMEWORK_DIR_NAME, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
            if (Environment.Is64BitProcess)
                paths.Add(Path.Combine(target, COMMONS_DIR_NAME_UNIX, FRAMEWORK_DIR_NAME, "x64"));
            else
                paths.Add(Path.Combine(target, COMMONS_DIR_NAME_UNIX, FRAMEWORK_DIR_NAME, "x86"));

            // On case-sensitive file systems, the capitalized folder is probed after the lowercase
            // one, so either casing is found.
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME));
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, CultureInfo.CurrentUICulture.Name));
            paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
            if (Environment.Is64BitProcess)
                paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, "x64"));
            else
                paths.Add(Path.Combine(target, COMMONS_DIR_NAME_WINDOWS, FRAMEWORK_DIR_NAME, "x86"));
        }

        return paths;
    }

    private static Assembly? OnAssemblyResolve(object? sender, ResolveEventArgs args)
    {
        var list = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
        if (list == null)
            list = GetDefaultPaths();

        AssemblyName info = new(args.Name);
        string filename = $"{info.Name}.dll";

        foreach (string path in list)
        {
            Assembly? loaded = TryLoadAssembly(Path.Combine(path, filename));
            if (loaded != null)
                return loaded;
        }

        // Returning null leaves the runtime to fail the load or to ask another handler.
        return null;
    }

    private static Assembly? TryLoadAssembly(string? path)
    {
        if (string.IsNullOrEmpty(path))
            return null;

        try
        {
            if (!File.Exists(path))
                return null;

            return Assembly.LoadFrom(path);
        }
        catch (Exception)
        {
            // Any load failure, such as a bad image or denied access, becomes null so that probing
            // moves on to the next directory.
            return null;
        }
    }

    private const string SYSTEM_PATH = "PATH";

    private const string WELLETEC_ENV = "WELLETEC_INSTALL_PATH";
    private const string COMMONS_DIR_NAME_WINDOWS = "Commons";
    private const string COMMONS_DIR_NAME_UNIX = "commons";
    private const string FRAMEWORK_DIR_NAME = "net8.0";

    /// <summary>
    /// These keys name the shared AppDomain slots, and every copy of this class must use the same
    /// names to share state.
    /// </summary>
    private const string ACTIVATION_DATA_NAME = "WelletecAssemblyResolverActivated";
    private const string PROBINGPATHS_DATA_NAME = "WelletecAssemblyResolverPaths";

    /// <summary>
    /// Tracks activation only for this copy; the domain flag is what prevents double subscription.
    /// </summary>
    private static bool _IsActive;
}
