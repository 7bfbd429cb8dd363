using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IRole" />
public class Role: NamedObject, IRole
{
    /// <inheritdoc cref="IHaveId.Id" />
    public string Id { get; set; }

    /// <inheritdoc cref="IRole.IsSystemObject" />
    public bool IsSystemObject { get; set; }

    /// <inheritdoc cref="IRole.Description" />
    public string Description { get; set; }

    /// <inheritdoc cref="IRole.Code" />
    public string Code { get; set; }

    /// <inheritdoc cref="IRole.ExternalId" />
    public string ExternalId { get; set; }

    /// <inheritdoc cref="IRole.WriteAccess" />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
