using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

namespace Welletec.Polynom.Web.Api.Data.Models.Common;

/// <inheritdoc />
public class PluginInfoResponse : IPluginInfoResponse
{
	/// <inheritdoc />
	public bool IsSystem { get; set; }

	/// <inheritdoc />
	public string Name { get; set; } = string.Empty;

	/// <inheritdoc />
	public string Supplier { get; set; } = string.Empty;

	/// <inheritdoc />
	public string Version { get; set; } = string.Empty;
}
