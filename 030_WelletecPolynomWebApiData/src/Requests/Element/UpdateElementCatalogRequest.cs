using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <inheritdoc />
public class UpdateElementCatalogRequest : UpdateRequest, IUpdateElementCatalogRequest
{
	/// <inheritdoc />
	public Optional<string?> Name { get; set; }

	/// <inheritdoc />
	public Optional<string?> Description { get; set; }

	/// <inheritdoc />
	public Optional<int> IconCode { get; set; }

	/// <inheritdoc />
	public Optional<bool> IsEntry { get; set; }
}
