/*
 * Grafana connection settings: an address, an optional port that defaults to 3000, and an optional
 * user name and password.
 */
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Common;

public class GrafanaParams
{
    public string Address { get; set; } = "";
    public int? Port { get; set; } = 3000;
    public string? Username { get; set; }
    public string? Password { get; set; }
}
