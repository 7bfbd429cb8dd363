using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IPropertySource"/>
public class PropertySource : AccessControlObject, IPropertySource
{
    /// <inheritdoc cref="IPropertySource.Id"/>
    public new string? Id { get; set; }

    /// <inheritdoc cref="IPropertySource.AbsoluteCode"/>
    public string? AbsoluteCode { get; set; }    
    
    /// <inheritdoc cref="IPropertySource.Definition"/>
    public IPropertyDefinitionWithItems Definition { get; set; } = null!;
    
    /// <inheritdoc cref="IPropertySource.OwnerContract"/>
    public INamedObject OwnerContract { get; set; } = null!;

    /// <inheritdoc cref="IPropertySource.IsLinked"/>
    public bool IsLinked { get; set; }

    /// <inheritdoc cref="IPropertySource.LinkDefinitionEnd"/>
    public INamedObject? LinkDefinitionEnd { get; set; }

    /// <inheritdoc cref="IPropertySource.LinkedConceptPropertySource"/>
    public IIdentifiableObject? LinkedConceptPropertySource { get; set; }
}
