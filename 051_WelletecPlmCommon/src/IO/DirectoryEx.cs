/*
 * Wraps System.IO.Directory so that every path argument first goes through PathEx.MakeLong before
 * the matching Directory call. The enumeration methods also pass each returned path through
 * PathEx.RemoveLongPathPrefix, so callers get paths back in the form PathEx produces. Clear and
 * the deleting methods are built on those enumerations and on FileEx.Delete. The class carries the
 * Obsolete attribute, whose message marks it for removal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welletec.Plm.Common.IO
{
	[Obsolete("Устаревший класс, назначенный к удалению")]
	public static class DirectoryEx
	{
		public static DirectoryInfo CreateDirectory(string path)
		{
			return Directory.CreateDirectory(PathEx.MakeLong(path));
		}

		/// <summary>
		/// Empties the directory but keeps the directory itself. First every file at any depth is
		/// removed through FileEx.Delete with true as its second argument, then each top-level
		/// subdirectory is deleted recursively. Only IOException is turned into false. Other
		/// exceptions, for example UnauthorizedAccessException, reach the caller.
		/// </summary>
		public static bool Clear(string path)
		{
			try
			{
				foreach (var file in EnumerateFiles(path, "*", SearchOption.AllDirectories))
					FileEx.Delete(file, true);

				// Only the immediate subdirectories are listed, because Directory.Delete with
				// recursive true removes everything beneath each one.
				foreach (var subPath in EnumerateDirectories(path))
					Directory.Delete(PathEx.MakeLong(subPath), true);

				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		public static void Delete(string path)
		{
			Directory.Delete(PathEx.MakeLong(path));
		}

		/// <summary>
		/// When recursive, Clear runs first and its boolean result is ignored. Anything Clear left
		/// behind is handed to Directory.Delete, which throws if it still cannot remove it.
		/// </summary>
		public static void Delete(string path, bool recursive)
		{
			if (recursive)
				Clear(path);

			Directory.Delete(PathEx.MakeLong(path), recursive);
		}

		/// <summary>
		/// Takes the same steps as Delete(path, recursive), but exceptions of every type are caught
		/// and reported as false, so the caller cannot tell which step failed.
		/// </summary>
		public static bool TryDelete(string path, bool recursive)
		{
			try
			{
				if (recursive)
					Clear(path);

				Directory.Delete(PathEx.MakeLong(path), recursive);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Select wraps the Directory enumerator, so each path is converted only when the caller
		/// iterates to it.
		/// </summary>
		public static IEnumerable<string> EnumerateDirectories(string path)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateDirectories(PathEx.MakeLong(path)));
		}

		public static IEnumerable<string> EnumerateDirectories(string path, string searchPattern)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateDirectories(PathEx.MakeLong(path), searchPattern));
		}

		public static IEnumerable<string> EnumerateDirectories(string path, string searchPattern, SearchOption searchOption)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateDirectories(PathEx.MakeLong(path), searchPattern, searchOption));
		}

		public static IEnumerable<string> EnumerateFiles(string path)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateFiles(PathEx.MakeLong(path)));
		}

		public static IEnumerable<string> EnumerateFiles(string path, string searchPattern)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateFiles(PathEx.MakeLong(path), searchPattern));
		}

		public static IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateFiles(PathEx.MakeLong(path), searchPattern, searchOption));
		}

		public static IEnumerable<string> EnumerateFileSystemEntries(string path)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateFileSystemEntries(PathEx.MakeLong(path)));
		}

		public static IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateFileSystemEntries(PathEx.MakeLong(path), searchPattern));
		}

		public static IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption)
		{
			return RemoveLongPathPrefixIterator(Directory.EnumerateFileSystemEntries(PathEx.MakeLong(path), searchPattern, searchOption));
		}

		/// <summary>
		/// Used by every Enumerate overload; the projection keeps the result deferred rather than
		/// building a list.
		/// </summary>
		private static IEnumerable<string> RemoveLongPathPrefixIterator(IEnumerable<string> files)
		{
			return files.Select(PathEx.RemoveLongPathPrefix);
		}

		/// <summary>
		/// Exists, the timestamp getters and setters, and Move are one-line forwards; Move converts
		/// both the source and the destination path.
		/// </summary>
		public static bool Exists(string path)
		{
			return Directory.Exists(PathEx.MakeLong(path));
		}

		public static DateTime GetCreationTime(string path)
		{
			return Directory.GetCreationTime(PathEx.MakeLong(path));
		}

		public static DateTime GetCreationTimeUtc(string path)
		{
			return Directory.GetCreationTimeUtc(PathEx.MakeLong(path));
		}

		public static DateTime GetLastAccessTime(string path)
		{
			return Directory.GetLastAccessTime(PathEx.MakeLong(path));
		}

		public static DateTime GetLastAccessTimeUtc(string path)
		{
			return Directory.GetLastAccessTimeUtc(PathEx.MakeLong(path));
		}

		public static DateTime GetLastWriteTime(string path)
		{
			return Directory.GetLastWriteTime(PathEx.MakeLong(path));
		}

		public static DateTime GetLastWriteTimeUtc(string path)
		{
			return Directory.GetLastWriteTimeUtc(PathEx.MakeLong(path));
		}

		public static void Move(string sourceDirName, string destDirName)
		{
			Directory.Move(PathEx.MakeLong(sourceDirName), PathEx.MakeLong(destDirName));
		}

		public static void SetCreationTime(string path, DateTime creationTime)
		{
			Directory.SetCreationTime(PathEx.MakeLong(path), creationTime);
		}

		public static void SetCreationTimeUtc(string path, DateTime creationTimeUtc)
		{
			Directory.SetCreationTimeUtc(PathEx.MakeLong(path), creationTimeUtc);
		}

		public static void SetLastAccessTime(string path, DateTime lastAccessTime)
		{
			Directory.SetLastAccessTime(PathEx.MakeLong(path), lastAccessTime);
		}

		public static void SetLastAccessTimeUtc(string path, DateTime lastAccessTimeUtc)
		{
			Directory.SetLastAccessTimeUtc(PathEx.MakeLong(path), lastAccessTimeUtc);
		}

		public static void SetLastWriteTime(string path, DateTime lastWriteTime)
		{
			Directory.SetLastWriteTime(PathEx.MakeLong(path), lastWriteTime);
		}

		public static void SetLastWriteTimeUtc(string path, DateTime lastWriteTimeUtc)
		{
			Directory.SetLastWriteTimeUtc(PathEx.MakeLong(path), lastWriteTimeUtc);
		}
	}
}
