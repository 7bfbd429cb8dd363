/*
 * Serializes each packet into one reusable memory buffer and hands the bytes to an ILogAppender,
 * together with a delegate that supplies the header. The header is built once: an XML declaration
 * plus a Log start element that is never closed. Every later entry is therefore written as a child
 * of that element.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Welletec.Plm.Common.Log
{
	class LogXmlFormatter : IDisposable
	{
		private readonly MemoryStream _buffer;
		private readonly ILogAppender _appender;
		private readonly XmlWriter _writer;
		private readonly byte[] _header;
		private readonly string _machineName;
		private readonly object _lockObj = new object();

		public LogXmlFormatter(ILogAppender appender, string? machineName = null, string? logHeader = null)
		{
			try
			{
				_appender = appender;
				_machineName = machineName ?? Environment.MachineName;
				_buffer = new MemoryStream();

#pragma warning disable CS0618
				// Fragment conformance lets the declaration and the separate entries be written
				// piece by piece. With WriteEndDocumentOnClose set to false, disposing the writer
				// does not close the open Log element.
				var settings = new XmlWriterSettings
				{
					Indent = false,
					Encoding = Encoding.UTF8,
					WriteEndDocumentOnClose = false,
					ConformanceLevel = ConformanceLevel.Fragment,
					CheckCharacters = false
				};
#pragma warning restore CS0618

				_writer = XmlWriter.Create(_buffer, settings);
				_header = WriteHeaderBuffer(logHeader);
			}
			catch
			{
				_writer.Dispose();
				throw;
			}
		}

		#region Implementation of IDisposable

		public void Dispose()
		{
			_appender.Dispose();
			_writer.Dispose();
		}


		#endregion

		public void Write(ILogPacket packet)
		{
			lock (_lockObj)
			{
				// The lock limits the shared writer and buffer to one packet at a time. The
				// segment passed to the appender points into the buffer itself, so it is valid
				// only until the next Write.
				ClearBuffer();
				packet.Serialize(_writer);
				_writer.Flush();
				_appender.Write(GetBuffer(), () => new ArraySegment<byte>(_header));
			}
		}

		private byte[] WriteHeaderBuffer(string? logHeader = null)
		{
			ClearBuffer();
			_writer.WriteProcessingInstruction("xml", $"version=\"1.0\" encoding=\"{_writer.Settings.Encoding.WebName}\"");
			_writer.WriteWhitespace(Environment.NewLine);
			_writer.WriteStartElement("Log");
			_writer.WriteAttributeString("host", _machineName);
			if (logHeader != null)
				_writer.WriteAttributeString("header", logHeader);

			_writer.WriteWhitespace(Environment.NewLine);
			// ToArray copies the bytes, because the buffer is truncated and reused for every
			// packet.
			return GetBuffer().ToArray();
		}

		private void ClearBuffer()
		{
			// Flushing before truncation keeps bytes still pending in the writer from landing in
			// the buffer after the reset.
			_writer.Flush();
			_buffer.SetLength(0);
		}

		private ArraySegment<byte> GetBuffer()
		{
			_writer.Flush();
			return new ArraySegment<byte>(_buffer.GetBuffer(), 0, (int) _buffer.Length);
		}
	}
}
