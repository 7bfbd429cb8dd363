namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

/// <summary>
/// An identifiable object with a name.
/// </summary>
public interface INamedObject : IIdentifiableObject, IHaveName
{
}
