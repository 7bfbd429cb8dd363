/*
 * Writes a titled text as a Message element with title and message attributes; Logger.LogText
 * builds it.
 */
using System.Xml;

namespace Welletec.Plm.Common.Log
{
	public class TextPacket : ILogPacket
	{
#pragma warning disable CS8618
		public string? Title { get; set; }
		public string? Text { get; set; }
#pragma warning restore CS8618
		#region Implementation of ILogPacket

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement("Message");
			writer.WriteAttributeString("title", Title);
			writer.WriteAttributeString("message", Text);
			writer.WriteEndElement();
		}

		#endregion
	}
}
