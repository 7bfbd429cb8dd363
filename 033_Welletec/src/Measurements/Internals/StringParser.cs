/*
 * Picks a parser by the text's first character and, for XML, by its root element name, returning
 * null for empty text or any format it does not recognise.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Welletec.Measurements.DataModels;

namespace Welletec.Measurements.Internals
{
	internal static class StringParser
	{
		public static MeasurementsDto Parse(string data)
		{
			if (String.IsNullOrEmpty(data))
			{
				return null;
			}
			// Text that starts with whitespace matches neither branch.
			if (data.StartsWith(@"<"))
			{
				var document = XDocument.Parse(data);
				if (document.Root is null)
				{
					return null;
				}
				switch (document.Root.Name.ToString())
				{
					case @"MNatureCol":
						return XmlV3Parser.Parse(document.Root);

					case @"measurements":
						return XmlV4Parser.Parse(document.Root);

					default:
						return null;
				}
			}
			else if (data.StartsWith(@"{"))
			{
				// Only the first 20 characters are searched for 'entities'; otherwise the text is
				// deserialized directly as a MeasurementsDto.
				if (data.Substring(0, Math.Min(20, data.Length)).Contains(@"entities"))
				{
					var jsonNode = JsonNode.Parse(data);
					if (jsonNode is null)
					{
						return null;
					}
					return JsonPolynomParser.Parse(jsonNode.AsObject());
				}
				else
				{
					return JsonSerializer.Deserialize<MeasurementsDto>(data);
				}
			}
			return null;
		}
	}
}
