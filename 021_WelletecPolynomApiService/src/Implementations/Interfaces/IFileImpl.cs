/*
 * Describes a file as a deletable owner of properties and property values with a changeable name
 * and a description, plus a getter for the wrapper-layer file.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFileImpl : IPropertyOwnerImpl, IPropertyValueOwnerImpl, IDeleteableApiObjectImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl
{
    IFile File { get; }
}
