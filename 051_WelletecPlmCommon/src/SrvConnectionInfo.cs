/*
 * Holds a connection entry as a Key plus a Value text, from which Weight and Host are cut out by
 * substring search. Only Key is a DataMember, so DataContract serialization carries Key alone.
 */
using System.Runtime.Serialization;

namespace Welletec.Plm.Common
{
    public class BalancingSvcInfo
    {
        public string Host { get; set; }

        public int Port { get; set; }
    }

    [DataContract]
    public class SrvConnectionInfo
    {
        [DataMember]
        public string Key { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Takes the text after the first "Weight=" up to the next '"', e.g. Weight=250" gives 250,
        /// clamped to 100. No marker or no closing quote keeps 1, and unparsable text sets 0, which
        /// is then raised to 1. Value must not be null.
        /// </summary>
        public int Weight
        {
            get
            {
                int ret = 1;
                var val = Value;
                var pos = val.IndexOf("Weight=");
                if (pos >= 0)
                {
                    var s = val.Substring(pos + 7);
                    pos = s.IndexOf("\"");
                    if (pos >= 0)
                    {
                        s = s.Substring(0, pos);
                        int.TryParse(s, out ret);
                    }
                }

                if (ret < 1)
                    ret = 1;
                if (ret > 100)
                    ret = 100;
                return ret;
            }
        }

        /// <summary>
        /// Takes the text after the first "Host=" up to the next '"', or the rest of Value when no
        /// quote follows; it is empty when the marker is missing.
        /// </summary>
        public string Host
        {
            get
            {
                string host = "";
                var val = Value;
                var pos = val.IndexOf("Host=");
                if (pos >= 0)
                {
                    host = val.Substring(pos + 5);
                    pos = host.IndexOf("\"");
                    if (pos >= 0)
                    {
                        host = host.Substring(0, pos);
                    }
                }

                return host;
            }
        }
    }
}
