namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="IPropertyRef"/>
public class PropertyRef : NamedObject, IPropertyRef
{
    /// <inheritdoc />
    public string Id { get; set; }

    /// <inheritdoc />
    public PropertyType Type { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? Contract { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? Definition { get; set; }

    /// <inheritdoc />
    public ILinkedPropertyInfoRef? LinkedPropertyInfo { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? Value { get; set; }

    /// <inheritdoc />
    public bool IsOwn { get; set; }

    /// <inheritdoc />
    public bool IsLinked { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? ContractPropertySource { get; set; }

    /// <inheritdoc />
    public IEvaluationPropertyInfoRef? EvaluationPropertyInfo { get; set; }

    /// <inheritdoc />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
