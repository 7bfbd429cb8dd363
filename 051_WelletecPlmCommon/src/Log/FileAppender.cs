/*
 * Appends each formatted log buffer to one file, opened for appending with shared read access, and
 * flushes after every write.
 */
using System;
using System.IO;

namespace Welletec.Plm.Common.Log
{

	public class FileAppender : ILogAppender
	{
		private readonly FileStream _stream;

		public FileAppender(string filename)
		{
			_stream = File.Open(filename, FileMode.Append, FileAccess.Write, FileShare.Read);
		}

		#region Implementation of ILogAppender

		public void Write(ArraySegment<byte> buffer, Func<ArraySegment<byte>> getHeaderDelegate)
		{
			// Append mode starts at the end of the file, so the position is zero only for a new or
			// empty file, and only that file gets the header first.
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
	}
}
