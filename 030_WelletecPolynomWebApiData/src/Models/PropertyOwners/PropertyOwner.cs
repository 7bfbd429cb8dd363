namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="IPropertyOwner"/>
public class PropertyOwner : IdentifiableObject, IPropertyOwner
{
    /// <inheritdoc />
    public string? Id { get; set; }

    /// <inheritdoc />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    /// <inheritdoc />
    public List<IProperty> Properties { get; set; } = new List<IProperty>();
}
