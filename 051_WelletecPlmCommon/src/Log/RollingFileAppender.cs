/*
 * Appends log data to a series of timestamped files in one directory. At startup it reopens the
 * newest matching file, and it moves to a new file whenever the next write would pass the byte
 * limit. Each new or empty file gets the header first.
 */
using System;
using System.IO;
using System.Linq;

namespace Welletec.Plm.Common.Log
{
	public class RollingFileAppender : ILogAppender
	{
		private readonly string _path;
		private readonly string _filenamePrefix;
		private readonly long _fileLimitInBytes;
		private FileStream? _stream;

		public RollingFileAppender(string path, string filenamePrefix, long fileLimitInBytes)
		{
			_path = path;
			_filenamePrefix = filenamePrefix;
			_fileLimitInBytes = fileLimitInBytes;
			Open(FindLastFilename() ?? GetNewFilename());
		}

		private void Open(string filename)
		{
#pragma warning disable CS8602
			_stream?.Dispose();
#pragma warning restore CS8602

			try
			{
				_stream = File.Open(filename, FileMode.Append, FileAccess.Write, FileShare.Read);
			}
			catch (UnauthorizedAccessException)
			{
				// If the chosen file is refused with UnauthorizedAccessException, a freshly
				// timestamped file is opened instead.
				_stream = File.Open(GetNewFilename(), FileMode.Append, FileAccess.Write, FileShare.Read);
			}
		}
#pragma warning restore CS8602
		#region Implementation of ILogAppender

		public void Write(ArraySegment<byte> buffer, Func<ArraySegment<byte>> getHeaderDelegate)
		{
			EnsureEnoughSpace(buffer.Count);

			if (_stream.Position == 0 && getHeaderDelegate != null)
			{
				var header = getHeaderDelegate();
				_stream.Write(header.Array, header.Offset, header.Count);
			}

			_stream.Write(buffer.Array, buffer.Offset, buffer.Count);
			_stream.Flush();
		}

		#endregion

		#region Implementation of IDisposable

		public void Dispose() => _stream.Dispose();

		#endregion

		private void EnsureEnoughSpace(int count)
		{
#pragma warning disable CS8602
			// The check runs before any header is added, so header bytes are not counted. For
			// example, with a limit of 1000, position 950 and an entry of 100 bytes, 1050 > 1000
			// and a new file is started. An entry larger than the limit is still written, into a
			// fresh file.
			if (_stream.Position + count > _fileLimitInBytes)
			{
				Open(GetNewFilename());
			}
#pragma warning restore CS8602
		}

		private string? FindLastFilename()
		{
			if (!Directory.Exists(_path))
				Directory.CreateDirectory(_path);
			var filenames = Directory.GetFiles(_path, _filenamePrefix + "-????-??-??-??-??-??-???.log");
			// The year-first, zero-padded timestamp makes ordinal name order chronological, so the
			// last name is the newest file.
			Array.Sort(filenames, StringComparer.OrdinalIgnoreCase);
			return filenames.LastOrDefault();
		}

		private string GetNewFilename()
		{
			return Path.Combine(_path, $"{_filenamePrefix}-{DateTime.Now:yyyy-MM-dd-HH-mm-ss-fff}.log");
		}
	}
}
