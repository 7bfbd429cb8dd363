using NLog;
using System;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	/// <summary>
	/// Shape of the "AgentSettings" section of agent.json. The comparer reads only the version from
	/// it.
	/// </summary>
	public class AgentSettings
	{
		/// <summary>
		/// <para><u> Версия Агента </u></para>
		/// <para><br/> "1.0.29" <br/></para>
		/// </summary>
		public string VersionGARVANEX { get; set; } = string.Empty;

		/// <summary>
		/// This is not serialized. It is parsed from VersionGARVANEX on every read, gives 0.0 when that
		/// is empty, and throws on text like "1.x".
		/// </summary>
		[JsonIgnore]
		public Version Version
		{
			get
			{
				if (string.IsNullOrEmpty(VersionGARVANEX))
					return new System.Version();
				return new System.Version(VersionGARVANEX);
			}
		}

		/// <summary>
		/// <para><u> Уникальный ID Агента </u></para>
		/// <para><br/> "6a34e1bd-3ba7-4693-882e-14e6c63da427" <br/></para>             ///
		/// </summary>
		public string AgentId { get; set; } = string.Empty;

		/// <summary>
		/// <para><u> Адрес ХОСТа Монитора </u></para>
		/// <para><br/> "http://monitor.example:96" <br/></para>             ///
		/// </summary>
		public string MonitorHost { get; set; } = string.Empty;

	}
}
