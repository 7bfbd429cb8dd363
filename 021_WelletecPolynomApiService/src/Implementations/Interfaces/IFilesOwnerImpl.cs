/*
 * Combines property ownership with property value ownership and exposes the wrapper-layer files
 * owner through a getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFilesOwnerImpl : IPropertyOwnerImpl, IPropertyValueOwnerImpl
{
    IFilesOwner FilesOwner { get; }
}
