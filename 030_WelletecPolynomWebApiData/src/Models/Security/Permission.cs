using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IPermission"/>
public class Permission : NamedObject, IPermission
{
    /// <inheritdoc cref="IPermission.Id"/>
    public string Id { get; set; }

    /// <inheritdoc cref="IPermission.Code"/>
    public string Code { get; set; }

    /// <inheritdoc cref="IPermission.Description"/>
    public string Description { get; set; }

    /// <inheritdoc cref="IPermission.CurrentUserHasPermission"/>
    public bool? CurrentUserHasPermission { get; set; }

    /// <inheritdoc cref="IPermission.WriteAccess"/>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
