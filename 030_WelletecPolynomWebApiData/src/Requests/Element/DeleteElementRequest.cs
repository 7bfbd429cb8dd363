using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <inheritdoc />
public class DeleteElementRequest : DeleteRequest, IDeleteElementRequest
{
    /// <inheritdoc />
    public bool DeleteWithViewpoints { get; set; }
}
