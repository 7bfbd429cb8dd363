using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Identifiers;

/// <inheritdoc />
public class UpdateSerialNumbersRequest : IUpdateSerialNumbersRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Identifier { get; set; }

    /// <inheritdoc />
    public ISerialNumbers? SerialNumbers { get; set; }
}
