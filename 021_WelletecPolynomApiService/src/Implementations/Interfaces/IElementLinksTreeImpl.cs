/*
 * Specializes the tree contract for element links and adds a getter for the wrapper-layer element
 * links tree.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IElementLinksTreeImpl : ITreeImpl
{
    IElementLinksTree ElementLinksTree { get; }
}
