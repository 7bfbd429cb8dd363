/*
 * Specializes the tree contract for formulas and exposes the wrapper-layer formula tree.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFormulaTreeImpl : ITreeImpl
{
    IFormulaTree FormulaTree { get; }
}
