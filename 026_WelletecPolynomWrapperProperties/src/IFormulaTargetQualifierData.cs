/*
 * Declares the qualifier side of the formula appointment relation, mirroring
 * IFormulaAppointerData: collections of appointed-formula data and appointers, plus Ensure, Get
 * and Remove keyed by an appointer.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IFormulaTargetQualifierData : ICoreObject
    {
        ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData {get;}

        ICoreObjectWrapperCollection<IFormulaAppointerData> FormulaAppointer {get;}

        IAppointedFormulaData EnsureRoleFormulaAppointer(IFormulaAppointerData obj);
        IAppointedFormulaData GetRoleFormulaAppointer(IFormulaAppointerData obj);
        bool RemoveRoleFormulaAppointer(IFormulaAppointerData obj);
    }
}
