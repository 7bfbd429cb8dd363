/*
 * Unpacks a major migration archive into a uniquely named temporary folder next to it and runs the
 * requested minor migrations it contains. For each one, the executor files and the minor zip's
 * contents are placed together in one execution folder, and the single .exe found there is started
 * as a child process (on non-Windows, its .dll is started through dotnet). A run that succeeds is
 * recorded through the migration service, while a nonzero exit code or any stderr text throws and
 * stops the loop. Temporary folders are removed in finally blocks with retries, and a final
 * removal failure is only logged as a warning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Welletec.Polynom.FastMigration.Contracts;
using Welletec.Polynom.FastMigration.Contracts.Exceptions;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Log;

using Environment = Welletec.Polynom.Common.Environment;


namespace Welletec.Polynom.FastMigration.Model
{
	internal class MajorMigrationPack
	{
		/// <summary>
		/// The temporary unpacking folder is created in this archive's directory.
		/// </summary>
		private readonly string _zipArchivePath;
		private readonly IMigrationService _migrationService;

		public MajorMigrationPack(string zipArchivePath, Version version, IMigrationService migrationService)
		{
			_zipArchivePath = zipArchivePath;
			_migrationService = migrationService;
			Version = version;
		}

		public Version Version { get; }

		/// <summary>
		/// Only names present both as zip files and in minorMigrationNames are run. For example,
		/// zips A.zip and B.zip with names {B, C} run B only, and C is skipped without error.
		/// </summary>
		public void Run(PolynomMigrationInfo polynomMigrationInfo, IEnumerable<string> minorMigrationNames)
		{
			var unpackingFolder = Path.GetDirectoryName(_zipArchivePath);
			if (unpackingFolder == null)
			{
				throw new MigrationException("Не удалось получить путь до архива " + _zipArchivePath);
			}

			// The Guid suffix keeps repeated runs from colliding with leftovers in the archive's
			// folder.
			var unpackingPath = Path.Combine(unpackingFolder, $"Unpacking_{Guid.NewGuid()}");
			ZipTools.ExtractZipArchive(_zipArchivePath, unpackingPath);

			var minorZipPath = Path.Combine(unpackingPath, "MinorMigrations");
			var executorPath = Path.Combine(unpackingPath, "FastMinorMigrationExecutor");

			var zips = GetFilesOfExtension(minorZipPath, ".zip");
			// This one path is shared by every minor run, and each run creates it and deletes it
			// again.
			var executionFolder = Path.Combine(unpackingPath, $"Execution_{Guid.NewGuid()}");

			try
			{
				// Keys are file names without extension, which are unique because every file here
				// has the .zip extension.
				var zipsDictionary = zips.OrderBy(zip => zip).ToDictionary(Path.GetFileNameWithoutExtension, x => x);
				var todo = zipsDictionary.Keys.Intersect(minorMigrationNames);

				foreach (var minorName in todo)
				{
					// The executor folder is passed as the method's unpackingPath parameter.
					RunMinorMigrationFromZip(polynomMigrationInfo, executionFolder, zipsDictionary[minorName], executorPath);
				}
			}
			finally
			{
				DeleteDirectoryWithRetry(unpackingPath);
			}
		}

		/// <summary>
		/// Выбрать минор-миграцию из общего архива (класс <see cref="MajorMigrationPack"/>)
		/// </summary>
		/// <param name="polynomMigrationInfo">Информация о подключении к базе</param>		
		/// <param name="executionFolder">Общий путь до папок для распаковки минор-миграций</param>
		/// <param name="zip">Путь до zip-файла минор-миграции</param>
		/// <param name="unpackingPath">Путь до папки с распаковщиком минор-миграций</param>
		private void RunMinorMigrationFromZip(PolynomMigrationInfo polynomMigrationInfo, string executionFolder, string zip, string unpackingPath)
		{
			// This recreates the folder that the previous minor run deleted, and does nothing if
			// the folder already exists.
			Directory.CreateDirectory(executionFolder);

			var zipName = Path.GetFileNameWithoutExtension(zip);
			// Executor files are copied with overwrite, so files left by a failed delete are
			// replaced.
			foreach (var file in Directory.GetFiles(unpackingPath).Where(s => Path.GetExtension(s) != ".zip"))
			{
				var fileName = Path.GetFileName(file);
				var fileNamePath = Path.Combine(executionFolder, fileName);
				File.Copy(file, fileNamePath, true);
			}

			// Extracting into the same folder places the migration content beside the executor.
			ZipTools.ExtractZipArchive(zip, executionFolder);

			try
			{
				RunMinorMigrationProcess(polynomMigrationInfo, executionFolder, zipName);
			}
			catch (Exception ex)
			{
				// The exception is logged and rethrown, so the caller's finally still cleans up
				// and the loop stops.
				Logger.Current.Error(ex);
				throw;
			}
			finally
			{
				DeleteDirectoryWithRetry(executionFolder);
			}
		}

		/// <summary>
		/// Makes up to five attempts one second apart, so the last try happens about four seconds
		/// after the first failure. Cleanup never throws.
		/// </summary>
		private void DeleteDirectoryWithRetry(string path)
		{
			const int retryCount = 5;

			for (var i = 1; i <= retryCount; i++)
			{
				try
				{
					Directory.Delete(path, true);
				}
				catch (Exception ex)
				{
					if (i == retryCount)
					{
						Logger.Current.Warn($"Не удалось удалить временную папку ({path}): {ex.Message}");
					}
					else
					{
						Thread.Sleep(1000);
					}

					continue;
				}

				break;
			}
		}

		private void RunMinorMigrationProcess(PolynomMigrationInfo polynomMigrationInfo, string executionFolder, string fullNumber)
		{
			string appToRun = GetMinorMigrationExecutorPath(executionFolder);
			// The storage name is quoted so that spaces survive, while the user name and password
			// are passed unquoted.
			var args = $"execute -st=\"{polynomMigrationInfo.StorageName}\" -u={polynomMigrationInfo.UserName} -psw={polynomMigrationInfo.Password}";

			ProcessStartInfo psi;
			// Off Windows, the .dll beside the found .exe is run through dotnet, with its folder
			// as the working directory.
			if (!Environment.IsWindows)
			{
				var appDll = Path.ChangeExtension(appToRun, "dll");
				var unpackPath = Path.GetDirectoryName(appDll);

				psi = new ProcessStartInfo
				{
					CreateNoWindow = true,
					WindowStyle = ProcessWindowStyle.Hidden,
					RedirectStandardError = true,
					RedirectStandardOutput = true,
					FileName = $"dotnet",
					Arguments = $" \"{appDll}\" " + args,
					WorkingDirectory = unpackPath
				};
			}
			else
			{
				// UseShellExecute must be false for stream redirection to work.
				psi = new ProcessStartInfo(appToRun, args)
				{
					CreateNoWindow = true,
					WindowStyle = ProcessWindowStyle.Hidden,
					RedirectStandardError = true,
					RedirectStandardOutput = true,
					UseShellExecute = false
				};
			}

			var process = new Process { StartInfo = psi };
			var errorsStringBuilder = new StringBuilder();
			var outputStringBuilder = new StringBuilder();
			var hadErrors = false;
			process.EnableRaisingEvents = true;
			process.OutputDataReceived += (_, e) =>
			{
				// Lines are appended without separators.
				outputStringBuilder.Append(e.Data);
			};
			process.ErrorDataReceived += (_, e) =>
			{
				// The flag turns true on the first non-empty stderr line and stays true; the null
				// that marks end of stream is ignored.
				if (!hadErrors) hadErrors = !string.IsNullOrEmpty(e.Data);
				errorsStringBuilder.Append(e.Data);
			};
			process.Start();
			process.BeginErrorReadLine();
			process.BeginOutputReadLine();

			// The parameterless WaitForExit also waits for the asynchronous output and error
			// readers to finish.
			process.WaitForExit();
			var output = outputStringBuilder.ToString();

			if (!string.IsNullOrWhiteSpace(output))
			{
				Console.WriteLine(output);
			}

			// Any stderr text fails the migration even when the exit code is 0.
			if (process.ExitCode != 0 || hadErrors)
			{
				Logger.Current.Error($"Ошибка применения миграции {fullNumber}");
				var hint = $"Не удалось выполнить минор-миграцию {fullNumber}, процесс завершился с ошибкой: {errorsStringBuilder}";
				Logger.Current.Error(hint);
				throw new MigrationException(hint);
			}

			// The migration is recorded only after a clean exit, so a failed minor migration is
			// never marked as applied.
			_migrationService.ApplyMigration(fullNumber);
			Logger.Current.Info("Применена миграция " + fullNumber);
		}

		private static string GetMinorMigrationExecutorPath(string executionFolder)
		{
			// The executor and migration files together must hold exactly one .exe.
			var executables = GetFilesOfExtension(executionFolder, ".exe").ToList();
			if (executables.Count > 1)
			{
				throw new MigrationException("В пакете мажор-миграции больше одного исполняемого файла");
			}

			if (executables.Count == 0)
			{
				throw new MigrationException("В пакете мажор-миграции не найден исполняемый файл");
			}

			return executables.First();
		}

		private static IEnumerable<string> GetFilesOfExtension(string folderPath, string extension)
		{
			// The search covers only the top level of the folder, and the comparison is exact and
			// case-sensitive.
			return from file in Directory.GetFiles(folderPath)
				   where Path.GetExtension(file) == extension
				   select file;
		}
	}
}
