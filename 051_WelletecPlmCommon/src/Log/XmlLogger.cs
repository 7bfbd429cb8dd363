/*
 * Filters packets by tag and passes each accepted one to a LogXmlFormatter it owns, wrapped in a
 * LogEntry with its time, session and id. Disposing the logger disposes the formatter, and with it
 * the appender.
 */
using System;

namespace Welletec.Plm.Common.Log
{
	public class XmlLogger : IXmlLogger
	{
		private readonly LogXmlFormatter _formatter;
		private readonly ITagFilter _filter;

#pragma warning disable CS8604
		public XmlLogger(ILogAppender appender, ITagFilter filter, string? machineName = null, string? logHeader = null)
		{
			_formatter = new LogXmlFormatter(appender, machineName, logHeader);
			_filter = filter;
		}
#pragma warning restore CS8604

		public bool IsEnabled(Tag tag)
		{
			// A null filter enables every tag.
			return _filter == null || _filter.IsEnabled(tag);
		}

		public void LogPacket(DateTime time, string? session, int threadId, Tag tag, ILogPacket packet)
		{
			if (!IsEnabled(tag))
				return;

			_formatter.Write(new LogEntry
			{
				Time = time,
				Session = session,
				ThreadId = threadId,
				Tag = tag.Value,
				Packet = packet
			});
		}

		#region Implementation of IDisposable

		public void Dispose()
		{
			_formatter.Dispose();
		}

		#endregion
	}
}
