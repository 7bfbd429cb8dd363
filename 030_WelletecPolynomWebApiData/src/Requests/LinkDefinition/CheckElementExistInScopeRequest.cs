using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition;

/// <inheritdoc />
public class CheckElementExistInScopeRequest : ICheckElementExistInScopeRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? LinkDefinitionEnd { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? PropertyOwner { get; set; }
}
