/*
 * Declares the contract for a host registry. Hosts are looked up by integer id or by agent id
 * string, and the registry exposes read-only views of all, enumerable and licensed hosts. Reload
 * and update run asynchronously. Removal, occupancy and group membership changes report a success
 * flag with a message. Fifteen parameterless events report changes. Four group methods take an
 * NpgsqlConnection, so a caller can run them on a connection it already holds.
 */
using Npgsql;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.Console.Data
{
    public interface IHostMonitoring
    {
        IReadOnlyDictionary<int, HostBase> AllHosts { get; }
        IEnumerable<HostBase> Hosts { get; }
        IReadOnlyList<HostBase> LicensedHosts { get; }
        int HostsCount { get; }

        HostBase GetHost(int hostId);
        HostBase GetHostByAgentId(string agentId);
        string GetHostName(int hostId);
        string GetHostIds();
        Task ReloadHostsAsync();
        Task UpdateHostsAsync(string source, IEnumerable<int> hostIds = null, bool notify = true);
        /// <summary>
        /// Host ids arrive as a single string here, not as integers; the default is an empty
        /// string.
        /// </summary>
        Task UpdateHostsBlockedByAsync(string hostIds = "");
        Task<(bool Success, string Message)> RemoveTestHostsAsync(string username, string hostnamePattern = "");
        /// <summary>
        /// This overload takes a ConnectionResult from the PGSQL library instead of opening its own
        /// connection.
        /// </summary>
        Task<(bool Success, string Message)> RemoveTestHostsAsync(ConnectionResult con, string username, string hostnamePattern = "");
        Task<(bool Success, string Message)> RemoveHostsAsync(string hostIds, string username);
        /// <summary>
        /// The connection is optional here, while the three group methods below require one.
        /// </summary>
        void UpdateHostInGroups(int[] hosts, NpgsqlConnection conn = null);
        (bool Success, string Message) AddHostIntoGroup(int[] hosts, int groupId, string username, NpgsqlConnection conn);
        (bool Success, string Message) RemoveHostFromGroup(int hostId, int groupId, string username, NpgsqlConnection conn);
        (bool Success, string Message) RemoveHostsFromGroup(int[] hosts, int[] groups, string username, NpgsqlConnection conn);
        Task<(bool Success, string Message)> OccupyHostsAsync(string hostIds, int taskId, bool occupy, string username);
        Task<(bool Success, string Message)> OccupyTaskHostsAsync(int taskId, string username);
        void BlockedByNotify(int hostCount, string username);
        void RemovedHostsNotify(int hostCount, string username);
        bool HasTestHosts { get; }
        bool HasVariousOS { get; }

        /// <summary>
        /// Every event uses the non-generic EventHandler, so no typed payload travels with the
        /// notification.
        /// </summary>
        event EventHandler HostStateChanged;
        event EventHandler HostInserted;
        event EventHandler HostRemoved;
        event EventHandler HostGroupChanged;
        event EventHandler HostAgentIdChanged;
        event EventHandler HostMonitorChanged;
        event EventHandler HostBlockedByChanged;
        event EventHandler HostAddedToGroup;
        event EventHandler HostRemovedFromGroup;
        event EventHandler HostsAutoUnlocked;
        event EventHandler HostLicenseChanged;
        event EventHandler HostListReloaded;
        event EventHandler HostListChanged;
        event EventHandler HostTaskResultStatusChanged;
        event EventHandler GroupRemoved;
    }
}
