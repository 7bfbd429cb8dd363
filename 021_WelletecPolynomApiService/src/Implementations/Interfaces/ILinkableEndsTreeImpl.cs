/*
 * Narrows the link definition classification tree contract to linkable ends and adds a getter for
 * the wrapper-layer linkable ends tree.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkableEndsTreeImpl : ILinkDefClassificationTreeImpl
{
    ILinkableEndsTree LinkableEndsTree { get; }
}
