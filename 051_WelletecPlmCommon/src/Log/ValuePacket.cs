/*
 * Writes a titled value as a Value element; LogObjectConverter turns the value into text, so null
 * and arrays get short placeholders.
 */
using System.Xml;

namespace Welletec.Plm.Common.Log
{
	internal class ValuePacket : ILogPacket
	{
#pragma warning disable CS8618
		public string? Title { get; set; }
		public object? Value { get; set; }
#pragma warning restore CS8618
		#region Implementation of ILogPacket

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement("Value");
			writer.WriteAttributeString("title", Title);
			writer.WriteAttributeString("value", LogObjectConverter.ToString(Value));
			writer.WriteEndElement();
		}

		#endregion
	}
}
