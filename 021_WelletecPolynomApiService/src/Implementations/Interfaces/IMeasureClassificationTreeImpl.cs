/*
 * Specializes the tree contract for measure classification and exposes the wrapper-layer measure
 * classification tree through a getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IMeasureClassificationTreeImpl : ITreeImpl
{
    IMeasureClassificationTree MeasureClassificationTree { get; }
}
