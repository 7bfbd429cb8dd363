using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IProperty"/>
public class Property : IdentifiableObject, IProperty
{
    /// <inheritdoc cref="IProperty.Id"/>
    public new string? Id { get; set; }

    /// <inheritdoc cref="IProperty.Type"/>
    public PropertyType Type { get; set; }
    
    /// <inheritdoc cref="IProperty.Contract"/>
    public IIdentifiableObject? Contract { get; set; }

    /// <inheritdoc cref="IProperty.Definition"/>
    public IPropertyDefinition? Definition { get; set; }

    /// <inheritdoc cref="IProperty.LinkedPropertyInfo"/>
    public ILinkedPropertyInfo? LinkedPropertyInfo { get; set; }

    /// <inheritdoc cref="IProperty.Value"/>
    public IPropertyValue? Value { get; set; }

    /// <inheritdoc cref="IProperty.IsOwn"/>
    public bool IsOwn { get; set; }

    /// <inheritdoc cref="IProperty.IsLinked"/>
    public bool IsLinked { get; set; }

    /// <inheritdoc cref="IProperty.ContractPropertySource"/>
    public IContractPropertySource? ContractPropertySource { get; set; }

    /// <inheritdoc cref="IProperty.EvaluationPropertyInfo"/>
    public IEvaluationPropertyInfo EvaluationPropertyInfo { get; set; }
}
