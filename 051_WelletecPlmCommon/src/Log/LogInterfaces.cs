using System;
using System.Xml;

namespace Welletec.Plm.Common.Log
{
	/// <summary>
	/// One log record that writes itself as XML.
	/// </summary>
	public interface ILogPacket
	{
		void Serialize(XmlWriter writer);
	}

	/// <summary>
	/// Output of formatted entries; the header is asked for only when a new file starts.
	/// </summary>
	public interface ILogAppender : IDisposable
	{
		void Write(ArraySegment<byte> buffer, Func<ArraySegment<byte>> getHeaderDelegate);
	}

	public interface ITagFilter
	{
		bool IsEnabled(Tag tag);
	}

	public interface IXmlLogger : IDisposable
	{
		bool IsEnabled(Tag tag);

		void LogPacket(DateTime time, string? session, int threadId, Tag tag, ILogPacket packet);
	}
}
