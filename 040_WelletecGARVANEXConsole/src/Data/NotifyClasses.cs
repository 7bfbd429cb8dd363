/*
 * Plain option holders for user notifications: per-level send and mail flags, collected in a list
 * with mail enabled by default.
 */
using System.Collections.Generic;

namespace Welletec.GARVANEX.Console.Data
{
    public class NotifyCase
    {
        public NotifyLevel Level { get; set; }
        public bool SendNotify { get; set; }
        public bool Mail { get; set; }
    }

    public class UserNotifyOptions
    {
        public bool MailNotifyEnabled { get; set; } = true;
        public List<NotifyCase> Notify { get; set; } = new List<NotifyCase>();
    }
}
