namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

/// <summary>
/// A named object with its applicability.
/// </summary>
public interface IApplicableObject : INamedObject, IHaveApplicability
{
}
