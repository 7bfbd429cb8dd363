/*
 * Declares an object that exposes a read-only collection of the document groups beneath it.
 */
namespace Welletec.Polynom.Api;

public interface IDocumentGroupOwner : IBaseGroupOwner
{
    IApiReadOnlyCollection<IDocumentGroup> DocumentGroups { get; }
}
