/*
 * Declares an owner of document groups, adding a typed DocumentGroups collection to the base group
 * owner.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

public interface IDocumentGroupOwner : IBaseGroupOwner
{
    IModelCollection<IDocumentGroup> DocumentGroups { get; }
}
