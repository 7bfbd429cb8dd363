namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="IPropertySourceRef"/>
public class PropertySourceRef : IdentifiableObject, IPropertySourceRef
{
    /// <inheritdoc />
    public string Id { get; set; } = string.Empty;

    /// <inheritdoc />
    public string AbsoluteCode { get; set; } = string.Empty;

    /// <inheritdoc />
    public bool IsLinked { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? Definition { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? OwnerContract { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? LinkDefinitionEnd { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? LinkedConceptPropertySource { get; set; }

    /// <inheritdoc />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
