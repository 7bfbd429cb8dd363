/*
 * Adds an id to the structure item security contract and exposes the wrapper-layer
 * group-with-security object; the group contract builds on it.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGroupWithSecurityImpl : IStructureItemWithSecurityImpl, IAbleToHaveIdImpl
{
    IGroupWithSecurity GroupWithSecurity { get; }
}
