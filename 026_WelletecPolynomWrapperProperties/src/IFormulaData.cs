/*
 * Declares formula data: a string body plus naming, code, sibling and attribute contracts, an
 * owning formula group, parameters, and collections of appointments and owner-formula entries.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IFormulaData : IAbleToHaveNameData, IAbleToHaveDescriptionData, IAbleToHaveCodeData, IAbleToHaveAbsoluteCodeData, IHavingSiblingsData, IStringAttributeOwnerData, IAbleToHaveIdData
    {
        string Body {get; set;}

        ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulas {get;}

        ICoreObjectWrapperCollection<IOwnerFormulaData> InOwnerFormulas {get;}

        /// <summary>
        /// Settable owner; IFormulaGroupData.Formulas is the collection on the other side of this
        /// reference.
        /// </summary>
        IFormulaGroupData OwnerNode {get; set;}

        ICoreObjectWrapperCollection<IFormulaParameterData> Parameters {get;}
    }
}
