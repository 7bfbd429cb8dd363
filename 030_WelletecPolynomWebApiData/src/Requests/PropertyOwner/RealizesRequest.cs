using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на проверку того, реализует ли объект заданные концепты (<see cref="IRealizesRequest.Concepts"/>).
/// </summary>
#pragma warning disable CS0618
public class RealizesRequest : IRealizesRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }

    /// <inheritdoc/>
    public List<IConceptIdentifier> Concepts { get; set; } = [];
}
#pragma warning restore CS0618
