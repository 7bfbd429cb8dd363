using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

/// <summary>
/// Named by the data service interfaces; no model of it stands in the tree.
/// </summary>
public interface IReference : ILocateableObject
{
}
