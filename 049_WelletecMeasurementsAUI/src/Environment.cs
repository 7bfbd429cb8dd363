namespace Welletec.Environment.AUI
{
	/// <summary>Settings of the Avalonia environment the measurement controls run in.</summary>
	internal static class EnvironmentSettings
	{
		/// <summary>Formatting of converted values (5 decimal places).</summary>
		public static Welletec.Measurements.AUI.Configuration Configuration { get; } = new();
	}
}

namespace Welletec.Measurements.AUI
{
	/// <summary>The environment UnitVM reads its value formatting from.</summary>
	internal static class Environment
	{
		public static Configuration Configuration => Welletec.Environment.AUI.EnvironmentSettings.Configuration;
	}
}
