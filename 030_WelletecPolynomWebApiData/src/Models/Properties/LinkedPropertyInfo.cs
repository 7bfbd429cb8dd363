using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="ILinkedPropertyInfo"/>
public class LinkedPropertyInfo : IdentifiableObject, ILinkedPropertyInfo
{
    /// <inheritdoc cref="ILinkedPropertyInfo.LinkDefinitionEnd"/>
    public ILinkDefinitionEnd? LinkDefinitionEnd { get; set; }

    /// <inheritdoc cref="ILinkedPropertyInfo.LinkableItem"/>
    public ILinkable? LinkableItem { get; set; }
}
