/*
 * Models candidate hosts for agent work and a collection that relays their notifications. Each
 * AgentPretender holds a host's identity, connection flags, credentials and a timestamped report
 * list. Its methods append to that list under a lock before raising ReportNotify.
 * AgentPretenders.Add wires each host's ReportNotify and SshConnectNotify into the collection's
 * own events, so a listener subscribed once to the collection hears from every added host, with
 * that host as sender.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Components;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System;

namespace Welletec.GARVANEX.Console.Data
{
	public class AgentPretenderNymph
	{
		public string FullName { get; set; } = string.Empty;
		public string IP { get; set; } = string.Empty;
        public string OS { get; set; } = string.Empty;
	}
	public class AgentPretender
	{
        public event EventHandler ReportNotify;
        public event EventHandler SshConnectNotify;
        private string hostName = string.Empty;
        public string IP { get; set; } = string.Empty;
        public bool ConnectProcessing { get; set; } = false;
        public bool Processing { get; set; } = false;
		public string Status { get; set; } = string.Empty;
		public bool PasswordAuth { get; set; } = true;
		public string Username { get; set; } = string.Empty;
		public string Password { get; set; } = string.Empty;
        public string AgentVersion { get; set; } = string.Empty;
        public string OS { get; set; } = string.Empty;
		public bool OSMapped { get; set; } = false;
		public bool WMIConnected { get; set; } = false;
        public bool PsExecConnected { get; set; } = false;
		/// <summary>
		/// Each entry is one timestamped description, and ExpandDesc and AddReport modify the last
		/// entry.
		/// </summary>
		public List<ShuttleResult> Report = new List<ShuttleResult>();
        private object locker = new object();		

		public ManualResetEvent waitHandle = new ManualResetEvent(false);

		/// <summary>
		/// The single-address form goes through the Name setter, so an IPv4 string becomes IP and
		/// any other value becomes the host name.
		/// </summary>
		public AgentPretender(int num, string address)
		{
			Num = num;
			Name = address; // value could be Address, Name, IP
        }
		public AgentPretender(int num, string name, string ip)
		{
			Num = num;
			hostName = name;
			IP = ip;
		}
		/// <summary>
		/// Both parts must match, ignoring case; an empty IP equals only an empty ip argument.
		/// </summary>
		public bool Equals(string name, string ip)
		{
			return hostName.Equals(name, StringComparison.InvariantCultureIgnoreCase) && IP.Equals(ip, StringComparison.InvariantCultureIgnoreCase);
		}
		public string Address {
			get {
				// IP is preferred when it is set, and the host name is used otherwise.
				return IP.Empty() ? Name : IP; 
			}
		}
		public string Name
		{
			get
			{
				return hostName;
			}
			set
			{
				// An IPv4 value is stored in IP and leaves the host name unchanged, so setting
				// Name to an IPv4 string does not change what Name returns.
				if (value.IsIPv4Address())
				{
					IP = value;
				}
				else hostName = value;
			}
		}
		public int HostId { get; set; } = 0;
		public bool IsSelected { get; set; } = false;
		public int Num { get; set; }
		[System.Diagnostics.CodeAnalysis.MaybeNull]
		public bool? SshConnected { get; set; } = default;
		public bool SshKeyChannel { get; set; } = false;
        [System.Diagnostics.CodeAnalysis.MaybeNull]
        public bool? UpdaterFound { get; set; } = default;
		[System.Diagnostics.CodeAnalysis.MaybeNull]
		public bool? ShuttleCompleted { get; set; } = default;
		[System.Diagnostics.CodeAnalysis.MaybeNull]
		public bool? AgentFound { get; set; } = default;

		[System.Diagnostics.CodeAnalysis.MaybeNull]
		public bool? Linux
		{
			get {
                // The value is null while OS is unknown, and any OS text not containing "windows"
                // counts as Linux.
                return OS.Empty() ? default : !OS.Contains("windows", StringComparison.InvariantCultureIgnoreCase);
            }            
        }

        public void AddDesc(string desc)
        {
            // Report changes are made under locker, and the notification is raised outside the
            // lock even when desc is empty.
            lock (locker)
            {
				if (!desc.Empty())
					Report.Add(new ShuttleResult(DateTime.Now.ToString("HH:mm:ss") + " " + desc, Name));
			}
            ReportNotify?.Invoke(this, EventArgs.Empty);
        }
        public void ExpandDesc(string desc, string delimiter = "...  ")
        {
            lock (locker)
            {
                if (!desc.Empty())
                {
                    // With an empty report there is nothing to extend, so the text is dropped, but
                    // listeners are still notified.
                    var lastReportItem = Report.Count() > 0 ? Report.Last() : null;
                    if (lastReportItem != null)
                    {
                        lastReportItem.Description += delimiter + desc;
                    }
                }
            }
            ReportNotify?.Invoke(this, EventArgs.Empty);
        }
        public void SshConnect()
        {
            SshConnectNotify?.Invoke(this, EventArgs.Empty);
        }
		/// <summary>
		/// The report is cleared without raising ReportNotify.
		/// </summary>
		public void ClearReport()
		{
			Report.Clear();
		}

		public void AddReport(string text)
        {
            lock (locker)
            {
                if (!text.Empty())
                {
                    var lastReportItem = Report.Count() > 0 ? Report.Last() : null;
                    if (lastReportItem != null)
                    {
                        lastReportItem = Report.Count() > 0 ? Report.Last() : null;
                        // The command text is attached to the latest description entry with its
                        // own timestamp; when there is no entry yet, the text is dropped.
                        lastReportItem?.AddCommandReport(DateTime.Now.ToString("HH:mm:ss") + " " + text);
                    }
                }
            }
            ReportNotify?.Invoke(this, EventArgs.Empty);

		}

    }
	public class AgentPretenders
	{
		public event EventHandler ReportNotify;
		public event EventHandler SshConnectNotify;
		public event EventHandler SshCloseNotify;
		public event EventHandler ChangedNotify;

		/// <summary>
		/// The lambdas capture pretender and pass it as the sender, so collection listeners can
		/// tell which host raised the event. Adding the same host twice subscribes twice, so each
		/// of its notifications is relayed twice.
		/// </summary>
		public void Add(AgentPretender pretender)
		{
			pretender.SshConnectNotify += (object sender, EventArgs eargs) =>
			{
				SshConnect(pretender);
			};
			pretender.ReportNotify += (object sender, EventArgs eargs) =>
			{
				Report(pretender);
			};
			this.Pretenders.Add(pretender);
		}
		public void SshConnect(AgentPretender pretender)
		{
			SshConnectNotify?.Invoke(pretender, EventArgs.Empty);
		}
		/// <summary>
		/// SshClose and Changed are raised only through these methods, with the collection itself
		/// as sender.
		/// </summary>
		public void SshClose()
		{
			SshCloseNotify?.Invoke(this, EventArgs.Empty);
		}
		public void Report(AgentPretender pretender)
		{
			ReportNotify?.Invoke(pretender, EventArgs.Empty);
		}
		public void Changed( )
		{
			ChangedNotify?.Invoke(this, EventArgs.Empty);
		}
		public List<AgentPretender> Pretenders = new List<AgentPretender>();
		/// <summary>
		/// This is the currently selected host; it is null until a caller sets it.
		/// </summary>
		public AgentPretender Current { get; set; } = null;

	}
}
