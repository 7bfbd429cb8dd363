/*
 * Holds the per-host record the console reads from PostgreSQL and keeps in memory, plus a small
 * validation message type. HostBase stores identity, platform, agent, lock and group-membership
 * data, and raises StateChangeNotify whenever State is set to a new value. Loading and refreshing
 * are passed to HostGetter and EventGetter, which are built on the given ConsolePGSQLEngine for
 * each call. Copy moves a chosen subset of fields from another instance. HostModel wraps one of
 * these objects by reference, so every wrapper that shares it sees the same values.
 */
using System.Collections.Concurrent;
using Npgsql;

using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Logging;
using MudBlazor;
using Welletec.GARVANEX.Common;
namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// One validation finding about a host, tagged with the group that produced it so one group's
    /// messages can be cleared on their own. The level defaults to Error, which makes
    /// HostModel.IsApplicable false.
    /// </summary>
    public class HostValidateMessage
    {
        public HostValidateGroup ValidateGroup { get; set; }
        public string Message { get; set; } = string.Empty;
        public HostValidateLevel Level { get; set; } = HostValidateLevel.Error;
        public HostValidateMessage(HostValidateGroup validateGroup, string message, HostValidateLevel level = HostValidateLevel.Error)
        {
            ValidateGroup = validateGroup;
            Message = message;
            Level = level;
        }
    }


    public class HostBase
    {
        /// <summary>
        /// Backing field for State. Copy writes to it directly, so copying a state does not raise
        /// StateChangeNotify.
        /// </summary>
        private HostState state;
        public bool Is64bitOS { get; set; } = false;
        public PlatformID PlatformID { get; set; }
        public bool Linux => PlatformID == PlatformID.Unix;
        public bool TurnedOn => State == HostState.ONLINE;
        public string HostFullName
        {
            get
            {
                return hostFullName;
            }
            set
            {
                // HostName is recomputed from the full name on every assignment. Setting HostName
                // directly afterwards can make the two disagree until the full name is set again.
                hostFullName = value;
                HostName = Common.CommonFunc.ExtractComputerName(hostFullName);
            }
        }
        public DateTime StateChangedAt { get; set; }
        public HostState State
        {
            get
            {
                return state;
            }
            set
            {
                // The event fires only when the value actually changes, so setting the same state
                // twice notifies once. The event arguments carry the new state.
                if (state != value)
                {
                    state = value;
                    StateChangeNotify?.Invoke(this, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.STATE_CHANGED, state));
                }
            }
        }

        public event EventHandler? StateChangeNotify;

        public List<EventModel> GetEvents(ConsolePGSQLEngine pgEngine, DateRange dateRange)
        {
            return new EventGetter(pgEngine).GetHostEvents(HostId, dateRange);
        }

        /// <summary>
        /// Sets Stranger to the opposite of myMonitor. Calling My() with no argument marks the host
        /// as not a stranger, and My(false) marks it as one.
        /// </summary>
        public void My(bool myMonitor = true)
        {
            if (Stranger != !myMonitor)
                Stranger = !myMonitor;
        }
        public int HostId { get; set; } = 0;
        public string IP { get; set; } = "";
        public int OrderNum { get; set; } = 0;
        public string Domain { get; set; } = "";
        public string AgentId { get; set; } = "";
        public string AgentVersion { get; set; } = "";
        public string OS { get; set; } = "";
        public string Monitor { get; set; } = string.Empty;
        public bool Stranger { get; set; } = false;
        public bool Server { get; set; } = false;
        public bool Isolated { get; set; } = false;
        public bool Test { get; set; } = false;
        public LinuxPacket LinuxPacket { get; set; } = LinuxPacket.UNKNOWN;
        public string HostName { get; set; } = "";
        private string hostFullName = "";
        public bool FullyRead { get; set; } = false;
        public string StateChangeReason { get; set; } = "";
        public BlockInfo Block { get; set; } = new BlockInfo();
        public List<int> inGroups { get; set; } = new List<int>();
        public bool Busy { get; set; } = false;
        public bool Problems { get; set; } = false;
        public bool Licensed { get; set; } = false;

        public long FreeSpace { get; set; }
        public event EventHandler? BlockedByNotify;

        

        public HostBase()
        {
        }
        /// <summary>
        /// Copies identity, agent, OS, platform, names, state, Busy, lock info and OrderNum. IP,
        /// Domain-independent flags such as Stranger, Server, Isolated, Test, Licensed, inGroups
        /// and FreeSpace keep the values this instance already had.
        /// </summary>
        public void Copy(HostBase source)
        {
            HostId = source.HostId;
            Domain = source.Domain;
            AgentId = source.AgentId;
            AgentVersion = source.AgentVersion;
            OS = source.OS;
            Is64bitOS = source.Is64bitOS;
            LinuxPacket = source.LinuxPacket;
            hostFullName = source.HostFullName;
            PlatformID = source.PlatformID;
            HostName = source.HostName;
            state = source.state;
            Busy = source.Busy;
            // The block is copied into a new object through BlockInfo.Copy rather than shared, so
            // later changes to the source's lock do not reach this host.
            Block = source.Block.Copy();
            OrderNum = source.OrderNum;
        }
        public void UpdateHostInGroups(ConsolePGSQLEngine pgEngine, ILogger logger)
        {
            new HostGetter(pgEngine).UpdateHostInGroups(this, null);
        }
        public async Task<bool> UpdateHostBlockedBy(ConsolePGSQLEngine pgEngine, ILogger logger)
        {
            return await new HostGetter(pgEngine).UpdateHostBlockedByAsync(this);
        }

        public async Task<(bool, string)> UpdateFromDBAsync(ConsolePGSQLEngine pgEngine, NpgsqlConnection? conn = null)
        {
            return await new HostGetter(pgEngine).UpdateHostInfoAsync(this, conn);
        }
        public static async Task<(bool, string)> UpdateFromDBAsync(ConsolePGSQLEngine pgEngine, List<HostBase> hosts)
        {
            return await new HostGetter(pgEngine).UpdateHostInfoAsync(hosts);
        }
    }
}
