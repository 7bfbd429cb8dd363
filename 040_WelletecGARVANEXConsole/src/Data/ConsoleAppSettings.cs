/*
 * Extends the shared AppSettings with two host strings, both empty by default, and appends them
 * after the base text in ToString.
 */
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Data
{
	/// <summary>
	/// Настройки сервиса консоли
	/// </summary>
	public class ConsoleAppSettings : AppSettings
	{
		public string AllowedHosts { get; set; } = string.Empty;

		public string MonitorHost { get; set; } = string.Empty;

		public ConsoleAppSettings() : base()
		{
		}

		public override string ToString()
		{
			return $"{base.ToString()} AllowedHosts {AllowedHosts} MonitorHost {MonitorHost}";
		}
	}
}
