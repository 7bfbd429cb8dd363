using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

#pragma warning disable CS0618
/// <inheritdoc cref="IReplaceTablePropertyRowRequest"/>
public class ReplaceTablePropertyRowRequest : RemoveTablePropertyRowRequest, IReplaceTablePropertyRowRequest
{
    /// <inheritdoc/>
    public int NewPosition { get; set; }
}
#pragma warning restore CS0618
