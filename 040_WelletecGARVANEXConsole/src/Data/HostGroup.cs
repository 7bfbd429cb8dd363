/*
 * Pairs a host id with its group ids; groups starts null.
 */
using System;

namespace Welletec.GARVANEX.Console.Data
{
    public class HostGroup
    {
        public int hostId { get; set; }
        public int[] groups { get; set; } = null;
    }
}
