/*
 * Declares a formula group, a described base group whose read-only collection holds formula data
 * entries.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IFormulaGroupData : IBaseGroupData, IAbleToHaveDescriptionData
    {
        ICoreObjectWrapperCollection<IFormulaData> Formulas {get;}
    }
}
