/*
 * Describes one connection to a service and tracks whether it is the default local connection.
 * Every constructor except the Guid-only and copy ones goes through Create. Create stamps the
 * config version and treats an empty address as the default connection, clearing the address, port
 * and timeout. The Name, Address, Port and ConnectionTimeout setters clear IsDefault only when
 * they overwrite a value that was already non-empty or non-zero. Equality and hashing use Id,
 * Name, Address, Port and ConnectionTimeout, and leave out DisplayName, Version and IsDefault.
 */
using System;
using System.Text;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Hashes;

namespace Welletec.Polynom.Tools.Config.Service
{
    [Serializable]
    internal class ServiceConnection : IServiceConnection
    {
        private string _name, _address, _port;
        private int _connectionTimeout;

        /// <summary>
        /// Sets only Id. The other properties stay null or zero, and IsDefault stays false.
        /// </summary>
        public ServiceConnection(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// Writes straight into the backing fields and bypasses the setters, so IsDefault stays
        /// false. DisplayName and Version are not taken from the source.
        /// </summary>
        public ServiceConnection(IServiceConnection connection)
        {
            Id = connection.Id;
            _address = connection.Address;
            _name = connection.Name;
            _port = connection.Port;
            _connectionTimeout = connection.ConnectionTimeout;
        }

        public ServiceConnection(IServiceConfiguration cfg)
        {
            if (cfg == null)
                throw new ArgumentNullException(nameof(cfg));

            Create(cfg.Id, cfg.DisplayName, cfg.Name, cfg.Address, cfg.Port, cfg.ConnectionTimeout);
        }

        public ServiceConnection(ConnectionDto dto)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));

            Create(dto.Id, dto.DisplayName, dto.Name, dto.Address, dto.Port, dto.ConnectionTimeout);
        }

        public ServiceConnection(Guid id, string displayName, string name, string address, string port, int connectionTimeout)
        {
            Create(id, displayName, name, address, port, connectionTimeout);
        }

        /// <summary>
        /// Builds the local default from LocalId and an empty address, so Create marks it IsDefault
        /// with an empty port and a zero timeout.
        /// </summary>
        public ServiceConnection()
        {
            Create(LocalId, 
                    Common.Environment.DefaultServiceDisplayName,
                    Common.Environment.DefaultServiceDisplayName,
                    "", "", 0);
        }

        /// <summary>
        /// When called from a constructor, the backing fields are still empty, so the setters below
        /// never clear IsDefault; the flag is decided only by the branch on address. Example:
        /// address "" with port "49001" gives IsDefault true, Port "" and timeout 0, and the port
        /// argument is dropped.
        /// </summary>
        private void Create(Guid id, string displayName, string name, string address, string port, int connectionTimeout)
        {
            Id = id;

            Name = name;
            DisplayName = displayName;
            Version = Common.Environment.ConfigVersion.ToString();

            if (string.IsNullOrEmpty(address))
            {
                IsDefault = true;
                Address = string.Empty;
                Port = string.Empty;
                ConnectionTimeout = 0;
            }
            else
            {
                Address = address;
                Port = port;
                ConnectionTimeout = connectionTimeout;
                IsDefault = false;
            }
        }

        public static string Localhost { get { return "127.0.0.1"; } }

        public static string DefaultPort { get { return "49001"; } }

        public Guid Id { get; set; }

        public string Version { get; set; }

        public bool IsDefault { get; private set; }

        public bool IsValid => !string.IsNullOrEmpty(Address) && !string.IsNullOrEmpty(Port);

        public string DisplayName { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                // IsDefault is cleared only when a non-empty name is replaced. The first
                // assignment into an empty field leaves the flag as it was.
                if (!string.IsNullOrEmpty(_name))
                    IsDefault = false;
                _name = value;
            }
        }

        public string Address
        {
            get { return _address; }
            set
            {
                if (!string.IsNullOrEmpty(_address))
                    IsDefault = false;
                _address = value;
            }
        }

        public string Port
        {
            get { return _port; }
            set
            {
                if (!string.IsNullOrEmpty(_port))
                    IsDefault = false;
                _port = value;
            }
        }

        public int ConnectionTimeout
        {
            get { return _connectionTimeout; }
            set
            {
                // Zero counts as unset here, matching the empty check in the string setters.
                if (_connectionTimeout != 0)
                    IsDefault = false;
                _connectionTimeout = value;
            }
        }

        private bool Equals(ServiceConnection other)
        {
            return Id.Equals(other.Id)
                   && string.Equals(Name, other.Name)
                   && string.Equals(Address, other.Address)
                   && string.Equals(Port, other.Port)
                   && Equals(ConnectionTimeout, other.ConnectionTimeout);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ServiceConnection)obj);
        }

        /// <summary>
        /// Combines the same fields that Equals compares: each step multiplies by 397 and XORs in
        /// the next field's hash, and unchecked lets the multiplication wrap on overflow instead of
        /// throwing. All these properties are settable, so changing one while the object sits in a
        /// hash-based collection changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            // ReSharper disable NonReadonlyMemberInGetHashCode
            unchecked
            {
                var hashCode = Id.GetHashCode();
                hashCode = (hashCode * 397) ^ (Name?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Address?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Port?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ ConnectionTimeout.GetHashCode();
                return hashCode;
            }
            // ReSharper restore NonReadonlyMemberInGetHashCode
        }

        /// <summary>
        /// A fixed identifier made by hashing the ASCII bytes of Localhost into a Guid, so it has
        /// the same value on every run. ServiceRegistry computes the same value from the same
        /// string.
        /// </summary>
        public static Guid LocalId { get; } = FastMd5.CalculateToGuid(Encoding.ASCII.GetBytes(Localhost));
    }
}
