using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IContractBase"/>
public class ContractBase : NamedObject, IContractBase
{
    /// <inheritdoc cref="IContractBase.Id"/>
    public string Id { get; set; } = string.Empty;
    
    /// <inheritdoc cref="IContractBase.AbsoluteCode"/>
    public string? AbsoluteCode { get; set; }

    /// <inheritdoc cref="IContractBase.Code"/>
    public string? Code { get; set; }

    /// <inheritdoc cref="IContractBase.Description"/>
    public string? Description { get; set; }

    /// <inheritdoc cref="IContractBase.IsSystemObject"/>
    public bool IsSystemObject { get; set; }
    
    /// <inheritdoc cref="IContractBase.WriteAccess"/>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
