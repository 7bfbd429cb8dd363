using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.Console.Data.Internal;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Common;
using System.Collections.Concurrent;
using static Welletec.GARVANEX.Common.CommonData;
using Welletec.GARVANEX.Grpc.Logger;
using Google.Protobuf.WellKnownTypes;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Console.Data.Services
{
    public class NotifyService
    {
        private readonly WorkSpace workSpace;
        private readonly ILogger logger;
        private readonly DBE dbe;
        ConcurrentDictionary<string, bool> UserMail = new ConcurrentDictionary<string, bool>();

        public NotifyService(WorkSpace _workSpace, DBE _dbe, LoggerFactory loggerFactory)
        {
            workSpace = _workSpace;
            dbe = _dbe;
            // The logger is created once per service, with NotifyService as its category.
            logger = loggerFactory.CreateLogger<NotifyService>();
        }

        public void Add(string msg, LogLevel level, string sourceUser, string targetUser)
        {
        }
    }

    public class Notify
    {
        /// <summary>
        /// Message starts as an empty string, never null. NotifyTime starts as DateTime.MinValue,
        /// and Read and Mail start false.
        /// </summary>
        public string Message { get; set; } = string.Empty;
        public LogLevel Level { get; set; }
        public bool Read { get; set; }
        public DateTime NotifyTime { get; set; }
        public bool Mail { get; set; }

        public Notify()
        {
        }
    }
}
