/*
 * Specializes the tree contract for link definition classification; the linkable ends tree
 * contract derives from it.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkDefClassificationTreeImpl : ITreeImpl
{
    ILinkDefClassificationTree LinkDefClassificationTree { get; }
}
