/*
 * Manages component (part) libraries kept as folders under the web server's part-library root, and
 * links a Polynom session's storage to one of them. Creating a library validates the name, rejects
 * duplicates, unzips the shared archive into a new folder and points the session's storage at it.
 * Connecting points the storage at an existing folder, and disconnecting clears the link. Each
 * session-based method resolves the session through the API service. It changes the storage only
 * when the session is a provider holding a live session, and each change runs in an object
 * transaction that is rolled back on failure.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Plugins.Core;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Services;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Welletec.Polynom.Web.Env;
using Microsoft.Extensions.Logging;
using System.IO.Compression;

namespace Welletec.Polynom.Web.Administrator.Api.Service
{
	public class PartLibService : IPartLibService
	{
		#region Constants

		private const string CurrentVersion = "7.9";
		private const string Version = "VERSION";
		private const string LocalDataLink = "Path";
		private const string PartLibFallbackValue = "partlibinv";
		private const string PartLibConfigFilename = @"DataSets\PartlibBase.ini";
		private const string PartLibLogFilename = @"DataSets\PartLib.ldb";
		private const string DataSets = "DataSets";
		private const string PlUsedParts = "plUsedParts.mdb";
		private const string Methods = "methods";
		private const string Userdata = "userdata";

		#endregion

		#region Fields

		private readonly IPolynomApiService _polynomApiService;
		private readonly ILogger<PartLibService> _logger;

		#endregion

		#region Private methods

		public PartLibService(IPolynomApiService polynomApiService = null, ILogger<PartLibService> logger = null)
		{
			_polynomApiService = polynomApiService;
			_logger = logger;
		}
		
		/// <summary>
		/// Treats a folder as a library only when it has a DataSets subfolder; nothing else in the
		/// folder is checked.
		/// </summary>
		private static bool IsValid(string path)
		{
			path = Path.Combine(path, DataSets);

			if (!Directory.Exists(path)) return false;

			return true;
		}

		private static string GetPartLibFolder(string name)
		{
			var basePath = WebServerEnvironment.PartLibPath;
			var folder = Path.Combine(basePath, name);

			// Both paths are made absolute and compared by their relative path. A name that
			// resolves to the root itself (relative ".", for example an empty name) is rejected.
			// So is a name that resolves outside the root: with root /libs and name ../x the
			// folder is /x, which gives relative ../x. A rooted name also fails, because
			// Path.Combine then discards the root and the result lies outside it.
			var root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
			var relative = Path.GetRelativePath(root, Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder));
			if (relative == "." ||
			    relative == ".." ||
			    relative.StartsWith(".." + Path.DirectorySeparatorChar, StringComparison.Ordinal) ||
			    relative.StartsWith(".." + Path.AltDirectorySeparatorChar, StringComparison.Ordinal) ||
			    Path.IsPathRooted(relative))
			{
				throw new BadRequestException(ErrorStrings.InvalidDirectory);
			}

			return folder;
		}

		private static void CheckValidPartLibDataLink(string path)
		{
			// A null or empty path skips both checks, so an empty link is accepted.
			if (!string.IsNullOrEmpty(path))
			{
				if (!Directory.Exists(path))
				{
					throw new DirectoryNotFoundException(ErrorStrings.InvalidDirectory);
				}

				if (!IsValid(path))
				{
					throw new FileNotFoundException(ErrorStrings.ComponentLibraryNotFound);
				}
			}
		}

		private static void SetPartLibPath(ISession session, string path)
		{
			if (session?.Storage == null) throw new ArgumentNullException(nameof(session));

			CheckValidPartLibDataLink(path);

			// If the path is unchanged, compared ignoring case, the method returns before any
			// transaction is opened.
			if (path.Equals(session.Storage.ComponentLibrary, StringComparison.InvariantCultureIgnoreCase))
				return;

			// The storage change is committed in its own transaction; on any exception the
			// transaction is rolled back and the exception rethrown.
			ITransaction transaction = session.Objects.StartTransaction();
			try
			{
				session.Storage.ComponentLibrary = path;
				transaction.Commit();
			}
			catch
			{
				transaction.Rollback();
				throw;
			}
		}

		private static void UnsetPartLibPath(ISession session)
		{
			if (session?.Storage == null) throw new ArgumentNullException(nameof(session));

			ITransaction transaction = session.Objects.StartTransaction();
			try
			{
				session.Storage.ComponentLibrary = null;
				transaction.Commit();
			}
			catch
			{
				transaction.Rollback();
				throw;
			}
		}

		#endregion
		
		#region Implementation of IPartLibService

		/// <inheritdoc />
		public async Task ExistsPathAsync(string sessionId, CancellationToken cancellationToken)
		{
			await Task.Run(() =>
			{
				if (!_polynomApiService.TryGet(sessionId, out var session))
				{
					throw new PolynomSessionNotFound();
				}

				// A session that exists but is not a provider with a live session is treated the
				// same as a missing one. An unset library counts as valid; the method throws only
				// when a path is set and its directory no longer exists.
				if (session is IPolynomApiSessionProvider { HasSession: true } provider)
				{
					var path = provider.Session?.Storage.ComponentLibrary ?? string.Empty;
					if (string.IsNullOrWhiteSpace(path))
					{
						return;
					}

					if (!Directory.Exists(path))
					{
						throw new FileNotFoundException(ErrorStrings.ComponentLibraryNotFound);
					}
				}
				else
				{
					throw new PolynomSessionNotFound();
				}

			}, cancellationToken);
		}

		/// <inheritdoc />
		public async Task<string> GetPathAsync(string sessionId, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				if (!_polynomApiService.TryGet(sessionId, out var session))
				{
					throw new PolynomSessionNotFound();
				}

				if (
					session is IPolynomApiSessionProvider { HasSession: true } provider
				)
				{
					// Unlike ExistsPathAsync, a session without a live provider returns an empty
					// string instead of throwing.
					return provider.Session?.Storage.ComponentLibrary ?? string.Empty;
				}

				return string.Empty;
			}, cancellationToken);
		}

		/// <inheritdoc />
		public async Task<List<string>> GetAllAsync(CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				if (!Directory.Exists(WebServerEnvironment.PartLibPath))
				{
					return new List<string>();
				}

				var root = new DirectoryInfo(WebServerEnvironment.PartLibPath);

				// Returns only the names of the root's immediate subfolders, without an IsValid
				// check on what they contain.
				return root.GetDirectories().Select(d => d.Name).ToList();
			}, cancellationToken);
		}

		private void ExtractPartLib(string zipPath, string extractPath)
		{
			try
			{
				ZipFile.ExtractToDirectory(zipPath, extractPath);

				var topItems = Directory.GetFileSystemEntries(extractPath);

				// An archive that wraps everything in one top-level folder is flattened. For
				// example, entries under lib/DataSets end up under the target's DataSets, and the
				// emptied lib folder is then deleted.
				if (topItems.Length == 1 && Directory.Exists(topItems[0]))
				{
					string sourceDir = topItems[0];

					CopyDirectoryContents(sourceDir, extractPath);

					Directory.Delete(sourceDir, true);
				}
			}
			catch (Exception e)
			{
				// Errors are logged and then rethrown unchanged, so callers still get the original
				// exception.
				_logger.LogError(e, "{Message}", e.Message);
				throw;
			}
		}

		private static void CopyDirectoryContents(string sourceDir, string targetDir)
		{
			Directory.CreateDirectory(targetDir);

			// Files are moved, not copied. Relative paths are kept, existing target files are
			// replaced, and empty source subfolders are not recreated.
			var files = Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories);

			foreach (var file in files)
			{
				var relativePath = Path.GetRelativePath(sourceDir, file);
				var destFile = Path.Combine(targetDir, relativePath);

				Directory.CreateDirectory(Path.GetDirectoryName(destFile)!);

				if (File.Exists(destFile))
				{
					File.Delete(destFile);
				}
				File.Move(file, destFile);
			}
		}

		private void CheckExistsPartLib(string name)
		{
			try
			{
				var preBaseFolder = WebServerEnvironment.PartLibPath;
				var baseFolder = PathTools.EnsureDirectory(preBaseFolder, true);

				var root = new DirectoryInfo(baseFolder);
				// The duplicate check ignores case, so an existing "Lib" blocks creating "lib".
				var finedDir = root.GetDirectories().FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.InvariantCultureIgnoreCase));
				if (finedDir == null) return;

				throw new BadRequestException(ErrorStrings.СomponentLibraryAlreadyExists);
			}
			catch (Exception e)
			{
				_logger.LogError(e, "{Message}", e.Message);
				throw;
			}
		}

		/// <inheritdoc />
		public async Task CreateAsync(string sessionId, string name, CancellationToken cancellationToken)
		{
			// The name is validated and checked for duplicates before the session is looked up, so
			// a bad name fails even when the session is unknown.
			var baseFolder = GetPartLibFolder(name);

			CheckExistsPartLib(name);

			await Task.Run(() =>
			{
				// Get session
				if (!_polynomApiService.TryGet(sessionId, out var session))
				{
					throw new PolynomSessionNotFound();
				}
				
				// Extract part lib
				ExtractPartLib(WebServerEnvironment.PartLibArchivePath, baseFolder);

				// Set part lib
				if (session is IPolynomApiSessionProvider
				    {
					    HasSession: true
				    } provider)
				{
					SetPartLibPath(provider.Session, baseFolder);
				}
			}, cancellationToken);
		}

		/// <inheritdoc />
		public async Task ConnectAsync(string sessionId, string name, CancellationToken cancellationToken)
		{
			await Task.Run(() =>
			{
				// Get session
				if (!_polynomApiService.TryGet(sessionId, out var session))
				{
					throw new PolynomSessionNotFound();
				}
				
				var root = new DirectoryInfo(WebServerEnvironment.PartLibPath);
				// The folder is matched ignoring case, and its FullName, spelled as it is on disk,
				// is what gets stored.
				var dirInfo = root.GetDirectories().FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.InvariantCultureIgnoreCase));

				if (dirInfo == null)
				{
					throw new NotFoundException();
				}
				
				// Set part lib
				if (session is IPolynomApiSessionProvider
				    {
					    HasSession: true
				    } provider)
				{
					SetPartLibPath(provider.Session, dirInfo.FullName);
				}
			}, cancellationToken);
		}

		/// <inheritdoc />
		public async Task DisconnectAsync(string sessionId, CancellationToken cancellationToken)
		{
			await Task.Run(() =>
			{
				// Get session
				if (!_polynomApiService.TryGet(sessionId, out var session))
				{
					throw new PolynomSessionNotFound();
				}
				
				// Unset part lib
				if (session is IPolynomApiSessionProvider
				    {
					    HasSession: true
				    } provider)
				{
					// The link is cleared without checking whether one was set, and the library
					// folder stays on disk.
					UnsetPartLibPath(provider.Session);
				}
			}, cancellationToken);
		}

		#endregion
	}
}
