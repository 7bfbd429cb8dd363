/*
 * Describes a measure entity as deletable, codeable, named with a changeable name, described and
 * id-bearing, and exposes its wrapper-layer object through a getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IMeasureEntityImpl : IDeleteableApiObjectImpl, ICodeableApiObjectImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl, IAbleToHaveIdImpl
{
    IMeasureEntity MeasureEntity { get; }
}
