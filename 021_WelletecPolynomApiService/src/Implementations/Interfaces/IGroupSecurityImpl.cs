/*
 * Specializes the structure security contract for groups and exposes the wrapper-layer group
 * security object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGroupSecurityImpl : IStructureSecurityImpl
{
    IGroupSecurity GroupSecurity { get; }
}
