using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IPosition" />
public class Position: NamedObject, IPosition
{
    /// <inheritdoc cref="IHaveId.Id" />
    public string Id { get; set; }

    /// <inheritdoc cref="IPosition.Description" />
    public string Description { get; set; }

    /// <inheritdoc cref="IPosition.Code" />
    public string Code { get; set; }

    /// <inheritdoc cref="IPosition.ExternalId" />
    public string ExternalId { get; set; }

    /// <inheritdoc cref="IPosition.WriteAccess" />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
