/*
 * Holds a notification received on a database channel and splits its trimmed payload into
 * space-separated parts, dropping empty entries, so consumers can read tokens by index.
 */
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.PGSQL
{
    public class DBMessage
    {
        public string? Channel { get; set; }
        public string? Payload { get; set; }

        public string[] Parts = [];

        public DBMessage(string channel, string payload)
        {
            Channel = channel;
            Payload = payload.TrimUndue();
            var ps = Payload.Split(" ", StringSplitOptions.RemoveEmptyEntries);
            if (ps != null)
            {
                Parts = ps;
            }
        }
    }
}
