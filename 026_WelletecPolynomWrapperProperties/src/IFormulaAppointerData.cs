/*
 * Declares the appointer side of a relation to formula target qualifiers, exposing both the
 * qualifiers and the appointed-formula data that pairs them with this appointer.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IFormulaAppointerData : IAbleToHaveIdData
    {
        ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData {get;}

        ICoreObjectWrapperCollection<IFormulaTargetQualifierData> FormulaTargetQualifier {get;}

        /// <summary>
        /// Ensure, Get and Remove are all keyed by a target qualifier; Remove reports its outcome
        /// as a bool instead of returning the association object.
        /// </summary>
        IAppointedFormulaData EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj);
        IAppointedFormulaData GetRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj);
        bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj);
    }
}
