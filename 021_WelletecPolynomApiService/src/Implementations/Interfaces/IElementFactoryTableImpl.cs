/*
 * Merges seven capability contracts, among them deletion, changeable naming, absolute codes,
 * property owner scope and table settings, and adds a getter for the wrapper-layer element factory
 * table.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IElementFactoryTableImpl : IConceptAppointerImpl, IDeleteableApiObjectImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbsoluteCodeableApiObjectImpl, IPropertyOwnerScopeImpl, IStructureItemWithTableSettingsImpl
{
    IElementFactoryTable ElementFactoryTable { get; }
}
