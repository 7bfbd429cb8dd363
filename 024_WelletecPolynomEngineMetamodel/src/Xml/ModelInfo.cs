/*
 * Scans XML text for the first model start element, takes its id, name and version, and keeps the
 * full text in Data.
 */
using System;
using System.IO;
using System.Xml;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
	public struct ModelInfo
	{
		public Guid Id;
		public readonly string Name;
		public readonly string Version;
		public readonly string Data;

		public ModelInfo(string xmlData)
		{
			Id = Guid.Empty;
			Name = null;
			Version = null;
			Data = xmlData;
			
			using (var sr = new StringReader(xmlData))
			using (var rd = XmlReader.Create(sr))
			{
				while (rd.Read())
				{
					if (!rd.IsStartOf(XmlModelFormat.NodeModel))
						continue;

					var id = rd[XmlModelFormat.AttrId];
					// A missing or unparsable id leaves Id as Guid.Empty; if no model element
					// exists, Name and Version stay null.
					if (!String.IsNullOrEmpty(id))
						Guid.TryParse(id, out Id);
					Name = rd[XmlModelFormat.AttrName];
					Version = rd[XmlModelFormat.AttrVersion];
					// Stops at the first model element and ignores any later ones.
					break;
				}
			}
		}
	}
}
