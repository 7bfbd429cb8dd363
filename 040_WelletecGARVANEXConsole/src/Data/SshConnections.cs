/*
 * Keeps SSH login details in memory, keyed by the console user together with the host. Save
 * updates the username and password of an existing entry for that pair, or adds a new entry if
 * none exists. Get returns the matching entry, or null.
 */
using System.Text.Json;

namespace Welletec.GARVANEX.Console.Data
{
    public class SshConnections()
    {
        private List<SshConnectionData> Items { get; set; } = new List<SshConnectionData>();

        #region Methods

        public void Save(string consoleUser, string host, string user, string password)
        {
            // Both keys are compared with case-sensitive string equality, so hosts that differ
            // only in letter case are stored as separate entries.
            SshConnectionData? sshConn = Items.Find(sshConn => sshConn.ConsoleUsername == consoleUser && sshConn.Host == host);
            if (sshConn != null)
            {
                sshConn.Username = user;
                sshConn.Password = password;
            }
            else
            {
                SshConnectionData newSshConn = new SshConnectionData(consoleUser, host, user, password);
                Items.Add(newSshConn);
            }
        }

        public SshConnectionData? Get(string consoleUser, string host)
        {
            return Items.Find(sshConn => sshConn.ConsoleUsername == consoleUser && sshConn.Host == host);
        }

        #endregion
    }

    public class SshConnectionData
    {
        #region Fields

        public string ConsoleUsername { get; set; } = string.Empty;

        public string Username { get; set; } = string.Empty;

        public string Host { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        private DateTime FinisheDate { get; } = DateTime.MinValue;

        #endregion

        #region Constructors

        public SshConnectionData(string consoleUser, string host, string user, string password)
        {
            ConsoleUsername = consoleUser;
            Username = user;
            Password = password;
            Host = host;
            // Assigned only in this constructor, 24 hours after creation. The update path in Save
            // leaves the original value unchanged.
            FinisheDate = DateTime.Now.AddHours(24);
        }

        #endregion
    }
}
