/*
 * Holds the settings for connecting to a service (name, display name, address, port and timeout)
 * and maps them to an XML "connection" element with one attribute per property. Read and Write
 * round-trip through XmlSerializer. Equality and hashing use Id, Name, Address, Port and timeout,
 * leaving out DisplayName.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Welletec.Polynom.Tools.Config
{
    /// <summary>
    /// Данные подключения к сервису
    /// </summary>
    [XmlRoot("connection")]
    public class ConnectionDto : IConnection
    {
        #region Constructors
        /// <summary>
        /// Used by XmlSerializer, which needs a parameterless constructor. Strings start empty
        /// rather than null, and Id stays Guid.Empty until set.
        /// </summary>
        public ConnectionDto()
        {
            Name = string.Empty;
            DisplayName = string.Empty;
            Address = string.Empty;
            Port = string.Empty;
            ConnectionTimeout = 0;
        }

        /// <summary>
        /// A null source leaves every string null and Id empty. Otherwise the copy gets a fresh Id,
        /// so it does not compare Equal to its source even when all other fields match.
        /// </summary>
        public ConnectionDto(IConnection connection)
        {
            if (connection == null)
            {
                return;
            }

            Id = Guid.NewGuid();
            Name = connection.Name;
            DisplayName = connection.DisplayName;
            Address = connection.Address;
            Port = connection.Port;
            ConnectionTimeout = connection.ConnectionTimeout;
        }

        /// <summary>
        /// Sets every field as given, Id included, so this is the way to rebuild an instance that
        /// equals an existing one.
        /// </summary>
        public ConnectionDto(
            Guid id,
            string displayName,
            string name,
            string address,
            string port,
            int connectionTimeout)
        {
            Id = id;
            Name = name;
            DisplayName = displayName;
            Address = address;
            Port = port;
            ConnectionTimeout = connectionTimeout;
        }
        #endregion Constructors

        #region Properties

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlAttribute("displayName")]
        public string DisplayName { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("address")]
        public string Address { get; set; }

        [XmlAttribute("port")]
        public string Port { get; set; }

        [XmlAttribute("connectionTimeout")]
        public int ConnectionTimeout { get; set; }

        #endregion

        /// <summary>
        /// Expects a whole document whose root is "connection"; null input throws before any
        /// parsing.
        /// </summary>
        public static ConnectionDto Read(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException(nameof(xml));
            }

            XmlSerializer serializer = new XmlSerializer(typeof(ConnectionDto));
            using (StringReader sr = new StringReader(xml))
            {
                return ((ConnectionDto)serializer.Deserialize(sr))!;
            }
        }

        /// <summary>
        /// Serializes this instance to an XML string that Read accepts.
        /// </summary>
        public string Write()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ConnectionDto));

            using (var sw = new StringWriter())
            {
                serializer.Serialize(sw, this);
                return sw.ToString();
            }
        }

        #region Equals

        /// <summary>
        /// Only reached through the override below, whose type pattern already rules out null. Two
        /// connections that differ only in DisplayName are equal.
        /// </summary>
        private bool Equals(ConnectionDto? other)
        {
            return Id.Equals(other.Id) && string.Equals(Name, other.Name) && string.Equals(Address, other.Address) && string.Equals(Port, other.Port) && ConnectionTimeout == other.ConnectionTimeout;
        }

        public override bool Equals(object? obj)
        {
            return obj is ConnectionDto dto && Equals(dto);
        }

        /// <summary>
        /// Combines the same fields as Equals by multiplying by 397 and XOR-ing. unchecked lets the
        /// products wrap instead of throwing on overflow, and null strings contribute 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Id.GetHashCode();
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Address != null ? Address.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Port != null ? Port.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ConnectionTimeout.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
