/*
 * Immutable event payloads describing host changes: state, insertion, removal, group membership,
 * agent id, monitor, blocker, auto-unlock and license. Each class copies its constructor arguments
 * into get-only properties, so a handler sees the values passed when the event was raised. The
 * only values derived here are Count, taken from an array's length, and the id and name read from
 * the host object on insertion. Arrays are stored by reference, not copied.
 */
using Welletec.GARVANEX.Grpc;
using System;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Аргументы события изменения состояния хоста
    /// </summary>
    public class HostStateChangedEventArgs : EventArgs
    {
        public int HostId { get; }
        public HostState NewState { get; }
        public HostState OldState { get; }
        public string Reason { get; }

        /// <summary>
        /// Reason defaults to null, so handlers must accept a missing reason. NewState comes before
        /// OldState here, unlike the old-then-new parameter order of the other classes in this
        /// file.
        /// </summary>
        public HostStateChangedEventArgs(int hostId, HostState newState, HostState oldState, string reason = null)
        {
            HostId = hostId;
            NewState = newState;
            OldState = oldState;
            Reason = reason;
        }
    }

    /// <summary>
    /// Аргументы события вставки нового хоста
    /// </summary>
    public class HostInsertedEventArgs : EventArgs
    {
        public int HostId { get; }
        public string HostName { get; }
        /// <summary>
        /// Host keeps the whole object, while HostId and HostName are values read once in the
        /// constructor.
        /// </summary>
        public HostBase Host { get; }

        /// <summary>
        /// Конструктор для одиночной вставки
        /// </summary>
        public HostInsertedEventArgs(HostBase host)
        {
            Host = host;
            HostId = host.HostId;
            HostName = host.HostFullName;
        }
    }

    /// <summary>
    /// Аргументы события удаления хоста
    /// </summary>
    public class HostRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// HostIds is the caller's array itself, so later writes to its elements by the caller are
        /// visible to handlers.
        /// </summary>
        public int[] HostIds { get; }
        public int Count { get; }
        public string Username { get; }

        /// <summary>
        /// Конструктор для пакетного удаления
        /// </summary>
        public HostRemovedEventArgs(int[] hostIds, string username = null)
        {
            HostIds = hostIds;
            Count = hostIds.Length;
            Username = username;
        }

        /// <summary>
        /// Конструктор для одного хоста
        /// </summary>
        public HostRemovedEventArgs(int hostId, string username = null)
            : this(new[] { hostId }, username)
        {
        }
    }

    /// <summary>
    /// Аргументы события изменения группы хоста
    /// </summary>
    public class HostGroupChangedEventArgs : EventArgs
    {
        public int HostId { get; }
        public int OldGroupId { get; }
        public int NewGroupId { get; }

        public HostGroupChangedEventArgs(int hostId, int oldGroupId, int newGroupId)
        {
            HostId = hostId;
            OldGroupId = oldGroupId;
            NewGroupId = newGroupId;
        }
    }

    /// <summary>
    /// Аргументы события изменения AgentId хоста
    /// </summary>
    public class HostAgentIdChangedEventArgs : EventArgs
    {
        public int HostId { get; }
        public string OldAgentId { get; }
        public string NewAgentId { get; }

        public HostAgentIdChangedEventArgs(int hostId, string oldAgentId, string newAgentId)
        {
            HostId = hostId;
            OldAgentId = oldAgentId;
            NewAgentId = newAgentId;
        }
    }

    /// <summary>
    /// Аргументы события изменения монитора хоста
    /// </summary>
    public class HostMonitorChangedEventArgs : EventArgs
    {
        public int HostId { get; }
        public string OldMonitor { get; }
        public string NewMonitor { get; }
        /// <summary>
        /// IsMyMonitor is supplied by the caller and is not derived from the monitor strings.
        /// </summary>
        public bool IsMyMonitor { get; }

        public HostMonitorChangedEventArgs(int hostId, string oldMonitor, string newMonitor, bool isMyMonitor)
        {
            HostId = hostId;
            OldMonitor = oldMonitor;
            NewMonitor = newMonitor;
            IsMyMonitor = isMyMonitor;
        }
    }

    /// <summary>
    /// Аргументы события изменения блокировщика хоста
    /// </summary>
    public class HostBlockedByChangedEventArgs : EventArgs
    {
        public int HostId { get; }
        public string OldBlocker { get; }
        public string NewBlocker { get; }
        public int TaskId { get; }

        public HostBlockedByChangedEventArgs(int hostId, string oldBlocker, string newBlocker, int taskId)
        {
            HostId = hostId;
            OldBlocker = oldBlocker;
            NewBlocker = newBlocker;
            TaskId = taskId;
        }
    }

    /// <summary>
    /// Аргументы события добавления хостов в группу
    /// </summary>
    public class HostAddedToGroupEventArgs : EventArgs
    {
        public int GroupId { get; }
        public int[] HostIds { get; }
        public string Username { get; }

        /// <summary>
        /// Unlike the removal and auto-unlock arguments, these keep no Count and store hostIds
        /// without a null check, so HostIds may be null.
        /// </summary>
        public HostAddedToGroupEventArgs(int groupId, int[] hostIds, string username = null)
        {
            GroupId = groupId;
            HostIds = hostIds;
            Username = username;
        }
    }

    /// <summary>
    /// Аргументы события удаления хостов из группы
    /// </summary>
    public class HostRemovedFromGroupEventArgs : EventArgs
    {
        public int GroupId { get; }
        public int[] HostIds { get; }
        public string Username { get; }

        public HostRemovedFromGroupEventArgs(int groupId, int[] hostIds, string username = null)
        {
            GroupId = groupId;
            HostIds = hostIds;
            Username = username;
        }
    }

    /// <summary>
    /// Аргументы события автоматической разблокировки хостов
    /// </summary>
    public class HostsAutoUnlockedEventArgs : EventArgs
    {
        public int[] HostIds { get; }
        public int Count { get; }
        public string HostNames { get; }

        /// <summary>
        /// hostIds must not be null, because Count reads its Length. hostNames is a single optional
        /// string rather than a list.
        /// </summary>
        public HostsAutoUnlockedEventArgs(int[] hostIds, string hostNames = null)
        {
            HostIds = hostIds;
            Count = hostIds.Length;
            HostNames = hostNames;
        }
    }

    /// <summary>
    /// Аргументы события изменения состояния лицензии хоста
    /// </summary>
    public class HostLicenseChangedEventArgs : EventArgs
    {
        public int HostId { get; }
        public bool IsLicensed { get; }

        public HostLicenseChangedEventArgs(int hostId, bool isLicensed)
        {
            HostId = hostId;
            IsLicensed = isLicensed;
        }
    }
}
