/*
 * Wraps one packet in an Entry element whose attributes carry the raw and formatted time, the
 * session, an id and the tag, followed by the packet's own XML.
 */
using System;
using System.Xml;

namespace Welletec.Plm.Common.Log
{
	public class LogEntry : ILogPacket
	{
		public DateTime Time { get; set; }

		public int ThreadId { get; set; }

		public string Session { get; set; }

		public string Tag { get; set; }

		public ILogPacket Packet { get; set; }

		#region Implementation of ILogPacket

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement("Entry");
			writer.WriteAttributeString("rawtime", Time.ToFileTimeLocal().ToString());
			writer.WriteAttributeString("session", Session);
			// Logger fills ThreadId with the current operation id, or with -1 when there is no
			// operation context.
			writer.WriteAttributeString("threadId", ThreadId.ToString());
			writer.WriteAttributeString("timestamp", Time.ToString("yyyy-MM-dd-HH-mm-ss-fff"));
			writer.WriteAttributeString("tag", Tag);
			Packet?.Serialize(writer);
			writer.WriteEndElement();
			// The formatter does not indent, so this newline is what puts each entry on its own
			// line.
			writer.WriteWhitespace(System.Environment.NewLine);
		}

		#endregion
	}
}
