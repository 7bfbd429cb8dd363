/*
 * Keeps an in-memory list of service connections identified by Guid and seeds it with a local
 * entry when constructed. Entries are added from a bare Id or from an IServiceConfiguration, then
 * looked up, replaced or removed by Id. The registry enumerates the underlying list directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Hashes;

namespace Welletec.Polynom.Tools.Config.Service
{
    internal class ServiceRegistry : IServiceRegistry
    {
        private static readonly Guid _localId = FastMd5.CalculateToGuid(Encoding.ASCII.GetBytes("127.0.0.1"));

        public ServiceRegistry()
        {
            Services = new List<IServiceConnection>();

            CreateLocalService();
        }

        public static Guid LocalId { get { return _localId; } }

        public List<IServiceConnection> Services { get; set; }

        /// <summary>
        /// No check for an existing Id is made, so two calls with the same Id leave two entries;
        /// Contains can be checked first.
        /// </summary>
        public IServiceConnection Create(Guid id)
        {
            var connection = new ServiceConnection(id);
            Services.Add(connection);
            return connection;
        }

        /// <summary>
        /// The entry gets LocalId and the local server display name. Setting Address and Port to
        /// empty strings on a fresh ServiceConnection leaves IsDefault unchanged.
        /// </summary>
        public IServiceConnection CreateLocalService()
        {
            var localString = Common.Environment.LocalServer;
            var connection = Create(LocalId);
            connection.DisplayName = localString;
            connection.Address = "";
            connection.Port = "";
            return connection;
        }

        public void Add(IServiceConfiguration service)
        {
            Services.Add(new ServiceConnection(service));
        }

        /// <summary>
        /// Every entry with the service's Id is replaced, not just the first. The existing
        /// DisplayName is written back onto the passed service object before the new connection is
        /// built, so the stored display name survives and the caller's object is changed. An Id
        /// with no entry adds nothing.
        /// </summary>
        public void Update(IServiceConfiguration service)
        {
            for (var index = 0; index < Services.Count; index++)
            {
                var s = Services[index];
                if (s.Id != service.Id) continue;

                service.DisplayName = s.DisplayName;
                Services[index] = new ServiceConnection(service);
            }
        }

        public bool Contains(Guid id)
        {
            return Services.Any(i => i.Id == id);
        }

        /// <summary>
        /// Removes every entry with this Id, including the local one when LocalId is passed.
        /// </summary>
        public void Remove(Guid id)
        {
            Services.RemoveAll(i => i.Id == id);
        }

        /// <summary>
        /// This also drops the local entry added by the constructor.
        /// </summary>
        public void Clear()
        {
            Services.Clear();
        }

        public IEnumerator<IServiceConnection> GetEnumerator()
        {
            return Services.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
