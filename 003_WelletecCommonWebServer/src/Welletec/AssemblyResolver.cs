using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace Welletec;

/// <summary>
/// Probing paths and the activation flag are stored as AppDomain data, so every copy of this class
/// that shares the domain sees one list and subscribes to AssemblyResolve only once.
/// </summary>
internal static class AssemblyResolver
{
	private const string ACTIVATION_DATA_NAME = "WelletecAssemblyResolverActivated";
	private const string PROBINGPATHS_DATA_NAME = "WelletecAssemblyResolverPaths";
	private const string SYSTEM_PATH = "PATH";

	private static bool _IsActive = false;


	/// <summary>
	/// Builds the probing list only if no other copy has stored it yet. It also appends the first
	/// path containing a common or Common segment to the process PATH, because native libraries are
	/// searched through PATH and not through this list.
	/// </summary>
	static AssemblyResolver()
	{
		// Получить зарегистрированные пути, если не получилось - создать новую запись
		if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not null)
			return;

		List<string> paths = GetDefaultPaths();
		AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, paths);

		// Для корректного поиска неуправляемых библиотек необходимо добавить в PATH
		string? appWork = paths.Find(item => item.Contains($"{Path.DirectorySeparatorChar}common") || item.Contains($"{Path.DirectorySeparatorChar}Common"));
		string pathValue = Environment.GetEnvironmentVariable(SYSTEM_PATH) ?? string.Empty;

		// The substring check keeps repeated runs from appending the same directory to PATH twice.
		if ((!string.IsNullOrEmpty(appWork)) && (!pathValue.Contains(appWork)))
			Environment.SetEnvironmentVariable(SYSTEM_PATH, pathValue + Path.PathSeparator + appWork, EnvironmentVariableTarget.Process);
	}


	/// <summary>
	/// Subscribes OnAssemblyResolve once per domain. A second call, or a call from a copy that
	/// finds the domain flag already set, only marks this copy active.
	/// </summary>
	public static void Activate()
	{
		// Если активация выполнялась в текущем экземпляре - выходим
		if (_IsActive) return;

		// Проверим наличие данных об активации в текущем домене
		if (AppDomain.CurrentDomain.GetData(ACTIVATION_DATA_NAME) is not null)
		{
			// Another copy has already subscribed, so subscribing again would run the resolver
			// twice for each miss.
			_IsActive = true;
			return;
		}

		// Подписываемся на событие разрешения сборки
		AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);

		// Запишем информацию об активации
		AppDomain.CurrentDomain.SetData(ACTIVATION_DATA_NAME, true);

		_IsActive = true;
	}

	/// <summary>
	/// Добавить путь к поиску управляемых сборок.
	/// </summary>
	/// <param name="path">Путь для поиска управляемых сборок.</param>
	/// <remarks>
	/// Если не установить добавочные пути, то поиск будет выполняться только там, где и находится текущая библиотека.<br />
	/// При этом необходимо учесть структуру каталогов, т.к. поиск будет выполняться рекурсивно начиная с каталога, указанного в параметре path.
	/// </remarks>
	public static void AddProbingPath(string? path)
	{
		// Получить зарегистрированные пути, если не получилось - создать новую запись
		if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not List<string> data)
		{
			// The new list is stored in the domain, so later calls and the resolver add to and
			// read this same instance.
			data = GetDefaultPaths();
			AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, data);
		}

		if (string.IsNullOrEmpty(path))
			return;

		// Проверить наличие пути в списке. Если такого пути нет - добавить
		if (data.Contains(path))
			return;

		// Order matters: paths are tried in insertion order, so added paths come after the
		// defaults and the first match wins.
		data.Add(path);
	}

	/// <summary>
	/// Загрузить сборку в текущий контекст или получить из памяти, если сборка загружена ранее.
	/// </summary>
	/// <param name="assemblyFileName">Путь и имя сборки.</param>
	/// <returns>Сборку или <see langword="null"/>.
	/// <para>В случае неудачной загрузки или ошибки возвращается <see langword="null"/>.</para>
	/// </returns>
	public static Assembly? GetAssembly(string assemblyFileName)
	{
		// A null or empty name returns null instead of throwing.
		if (string.IsNullOrEmpty(assemblyFileName))
			return null;

		// Получить зарегистрированные пути, если не получилось - создать новую запись
		if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not List<string> data)
			data = GetDefaultPaths();

		// The first directory holding a loadable file wins. If that file exists but fails to load,
		// the search moves on to the next directory.
		foreach (string item in data)
		{
			string assemblyPath = Path.Combine(item, assemblyFileName);

			Assembly? result = TryLoadAssembly(assemblyPath);

			if (result is not null)
				return result;
		}

		return null;
	}

	/// <summary>
	/// Загрузить сборку в текущий контекст или получить из памяти, если сборка загружена ранее.
	/// </summary>
	/// <param name="assemblyFileName">Имя сборки.</param>
	/// <returns>Полный путь к сборке или <see langword="null"/>, если файл сборки не найден.</returns>
	/// <remarks>
	/// Данный метод полезен для получения реального пути к сборке без её загрузки в текущий контекст.
	/// </remarks>
	public static string? GetAssemblyPath(string assemblyFileName)
	{
		// Checks only that the file exists, so the assembly is never loaded into the current
		// context.
		if (string.IsNullOrEmpty(assemblyFileName))
			return null;

		// Получить зарегистрированные пути, если не получилось - создать новую запись
		if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not List<string> data)
			data = GetDefaultPaths();

		foreach (string item in data)
		{
			string assemblyPath = Path.Combine(item, assemblyFileName);

			if (File.Exists(assemblyPath))
				return assemblyPath;
		}

		return null;
	}


	// Получить путь к каталогу компонентов WELLETEC
	private static List<string> GetDefaultPaths()
	{
		List<string> result = [];

		// Получим путь к каталогу текущей сборки независимо от контекста выполнения
		string appExecutable = Assembly.GetExecutingAssembly().Location;
		
		if (!string.IsNullOrEmpty(appExecutable))
			result.Add(Path.GetDirectoryName(appExecutable)!);

		// Получим путь к установке WELLETEC
		string? inst = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH", EnvironmentVariableTarget.Machine);

		if (string.IsNullOrEmpty(inst))
			inst = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH");

		if (string.IsNullOrEmpty(inst))
		{
			// With no install variable set, walks up from the parent of the base directory. The
			// first ancestor holding Commons on Windows, or lowercase commons elsewhere, becomes
			// the install root.
			DirectoryInfo? current = Directory.GetParent(AppContext.BaseDirectory);

			while (current != null)
			{
				string path = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
					? Path.Combine(current.FullName, "Commons")
					: Path.Combine(current.FullName, "commons");

				if (Directory.Exists(path))
				{
					inst = current.FullName;
					break;
				}

				current = Directory.GetParent(current.FullName);
			}

			if (string.IsNullOrEmpty(inst))
				return result;
		}

		if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			result.Add(Path.Combine(inst, "Commons", "net8.0"));
			// Culture-named folders are listed so that satellite resource assemblies for the
			// current UI culture can be found.
			result.Add(Path.Combine(inst, "Commons", "net8.0", System.Globalization.CultureInfo.CurrentUICulture.Name));
			result.Add(Path.Combine(inst, "Commons", "net8.0", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

			// Only the folder matching the process bitness is probed, since a library built for
			// the other architecture cannot load.
			if (Environment.Is64BitProcess)
				result.Add(Path.Combine(inst, "Commons", "net8.0", "x64"));
			else
				result.Add(Path.Combine(inst, "Commons", "net8.0", "x86"));

			if (Directory.Exists(Path.Combine(inst, "Commons", "net8.0", "runtimes")))
			{
				if (Environment.Is64BitProcess)
					result.Add(Path.Combine(inst, "Commons", "net8.0", "runtimes", "win-x64", "native"));
				else
					result.Add(Path.Combine(inst, "Commons", "net8.0", "runtimes", "win-x86", "native"));
			}

			result.Add(Path.Combine(inst, @"Polynom\Bin\Client\net8.0"));
			result.Add(Path.Combine(inst, @"Polynom\Bin\Client\net8.0", System.Globalization.CultureInfo.CurrentUICulture.Name));
			// This branch uses the three-letter culture name, while the Commons branch uses the
			// two-letter one.
			result.Add(Path.Combine(inst, @"Polynom\Bin\Client\net8.0", System.Globalization.CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName));
			result.Add(Path.Combine(inst, @"Vertical"));
		}
		else
		{
			result.Add(Path.Combine(inst, "commons", "net8.0"));
			result.Add(Path.Combine(inst, "commons", "net8.0", System.Globalization.CultureInfo.CurrentUICulture.Name));
			result.Add(Path.Combine(inst, "commons", "net8.0", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

			if (Environment.Is64BitProcess)
				result.Add(Path.Combine(inst, "commons", "net8.0", "x64"));
			else
				result.Add(Path.Combine(inst, "commons", "net8.0", "x86"));

			// Both lowercase and capitalized folders are listed because paths are case-sensitive
			// outside Windows.
			result.Add(Path.Combine(inst, "Commons", "net8.0"));
			result.Add(Path.Combine(inst, "Commons", "net8.0", System.Globalization.CultureInfo.CurrentUICulture.Name));
			result.Add(Path.Combine(inst, "Commons", "net8.0", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

			if (Environment.Is64BitProcess)
				result.Add(Path.Combine(inst, "Commons", "net8.0", "x64"));
			else
				result.Add(Path.Combine(inst, "Commons", "net8.0", "x86"));
		}

		return result;
	}

	private static Assembly? OnAssemblyResolve(object? sender, ResolveEventArgs args)
	{
		// Получить зарегистрированные пути, если не получилось - создать новую запись
		if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not List<string> data)
			data = GetDefaultPaths();

		AssemblyName name = new(args.Name);
		// Only the simple name is used, so version, culture and public key in the request are
		// ignored; any file with that name is returned.
		string fileName = name.Name + ".dll";

		foreach (string item in data)
		{
			string assemblyPath = Path.Combine(item, fileName);

			Assembly? result = TryLoadAssembly(assemblyPath);

			if (result is not null)
				return result;
		}

		return null;
	}

	/// <summary>
	/// Any load failure becomes null, so a bad file never throws out of the resolve event or a
	/// lookup.
	/// </summary>
	private static Assembly? TryLoadAssembly(string path)
	{
		if (string.IsNullOrEmpty(path))
			return null;

		try
		{
			if (!File.Exists(path))
				return null;

			// LoadFrom returns the already loaded assembly when the same path was loaded before.
			return Assembly.LoadFrom(path);
		}
		catch (Exception)
		{
			return null;
		}
	}
}
