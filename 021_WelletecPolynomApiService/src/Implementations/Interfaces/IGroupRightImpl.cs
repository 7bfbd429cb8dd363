/*
 * Specializes the structure right contract for groups and exposes the wrapper-layer group right.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGroupRightImpl : IStructureRightImpl
{
    IGroupRight GroupRight { get; }
}
