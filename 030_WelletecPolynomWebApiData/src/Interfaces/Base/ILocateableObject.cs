using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

/// <summary>
/// A named object with its path (the groups above it) in the classifier.
/// </summary>
public interface ILocateableObject : INamedObject
{
    List<NamedObject> Path { get; set; }
}
