/*
 * Plain data holder for a host name, agent id and port.
 */
namespace Welletec.GARVANEX.Agent
{
    public class Multifake
    {

        public string? Hostname { get; set; }
        public string? AgentId { get; set; }
        public int Port { get; set; }

    }
}
