using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <inheritdoc />
public class GetLinkedElementsLocationsRequest : IGetLinkedElementsLocationsRequest
{
    /// <inheritdoc />
    public string? ElementLocation { get; set; }

    /// <inheritdoc />
    public string? LinkDefCode { get; set; }
}
