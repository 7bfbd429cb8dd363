using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Resolver;

/// <summary>
/// Gives the object type of an identifier that a client sends without its type (a bare object id).
/// </summary>
public interface IObjectTypeResolver
{
    IdentifiableObjectType TypeId { get; }
}
