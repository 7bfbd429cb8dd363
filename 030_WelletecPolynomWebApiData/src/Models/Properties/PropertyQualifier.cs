using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IPropertyQualifier"/>
public class PropertyQualifier : NamedObject, IPropertyQualifier
{
    /// <inheritdoc cref="IPropertyQualifier.Id"/>
    public new string? Id { get; set; }

    /// <inheritdoc cref="IPropertyQualifier.WriteAccess"/>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
