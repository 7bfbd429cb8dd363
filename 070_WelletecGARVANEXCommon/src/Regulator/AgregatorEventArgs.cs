/*
 * Agregator passes a HashSet<T> of its items as EventData, together with the user and aggregator
 * names given to its constructor.
 */
namespace Welletec.GARVANEX.Common.REGULATOR
{
    using System;

    public class AgregatorEventArgs : EventArgs
    {
        public object EventData { get; set; }

        public string Username { get; set; }

        public string AgregatorName { get; set; } = string.Empty;

        public AgregatorEventArgs(object data, string userName, string agregatorName)
        {
            EventData = data;
            Username = userName;
            AgregatorName = agregatorName;
        }
    }
}
