/*
 * Keeps one serializer per type for each of three kinds (DataContract JSON, DataContract XML and
 * XmlSerializer), each in its own static dictionary keyed by the type's full name. Each getter
 * locks its dictionary, returns the cached instance if one exists, and otherwise creates, stores
 * and returns a new one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace Welletec
{
	/// <summary>
	/// Обрабатывает сериализацию и десериализацию в XML и JSON.
	/// </summary>
	public static class SerializationManager
	{
		public static DataContractJsonSerializer GetDataContractJSONSerializer(Type type)
		{
			// The lock covers both the lookup and the Add, so two threads asking for the same new
			// type build only one serializer; without it, the second Add would throw on the
			// duplicate key.
			lock (_DataContractJsonSerializers)
			{
				if (_DataContractJsonSerializers.ContainsKey(type.FullName))
				{
					return _DataContractJsonSerializers[type.FullName];
				}

				var serializer = new DataContractJsonSerializer(type);
				_DataContractJsonSerializers.Add(type.FullName, serializer);
				return serializer;
			}
		}

		public static DataContractSerializer GetDataContractSerializer(Type type)
		{
			lock (_DataContractSerializers)
			{
				if (_DataContractSerializers.ContainsKey(type.FullName))
				{
					return _DataContractSerializers[type.FullName];
				}

				var serializer = new DataContractSerializer(type);
				_DataContractSerializers.Add(type.FullName, serializer);
				return serializer;
			}
		}

		public static XmlSerializer GetXmlSerializer(Type type)
		{
			lock (_XmlSerializers)
			{
				if (_XmlSerializers.ContainsKey(type.FullName))
				{
					return _XmlSerializers[type.FullName];
				}

				var serializer = new XmlSerializer(type);
				_XmlSerializers.Add(type.FullName, serializer);
				return serializer;
			}
		}

		/// <summary>
		/// Entries are never removed, so each cached serializer lives as long as the process.
		/// </summary>
		private static readonly Dictionary<string, DataContractJsonSerializer> _DataContractJsonSerializers
			= new Dictionary<string, DataContractJsonSerializer>();

		private static readonly Dictionary<string, DataContractSerializer> _DataContractSerializers
			= new Dictionary<string, DataContractSerializer>();

		private static readonly Dictionary<string, XmlSerializer> _XmlSerializers
			= new Dictionary<string, XmlSerializer>();
	}
}
