using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

/// <summary>
/// Формула владельца в свойствах владельца
/// Формула - УИ 4.0, в свойствах владельца - НЕ УИ4.0
/// </summary>
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    /// <summary>
    /// Formula attached to a property owner; FormulaOwner may differ from where it is inherited
    /// from.
    /// </summary>
    public interface IOwnerFormula : IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, IIdentificable, IAbleToDie, IDeleteable
    {
        IOwnerFormulaData Data { get; }

        /// <summary>
        /// When true, the stored property value is used instead of evaluating Formula.
        /// </summary>
        bool UsePropValue { get; set; }
        
        /// <summary>
        /// Источник-значение которого должно быть использовано при вычислении свойства, если явно не вычислен предок или потомок
        /// Формула для вычисления значения свойства может быть унаследована (за счет вычисления предка), указана непосредственно при специализации (источником может быть предок)
        /// </summary>
        IContractPropertySource DirectFormulaSource { get; set; }

        IFormula Formula { get; set; }

        /// <summary>
        /// Owner on which the formula is defined.
        /// </summary>
        IPropertyOwner FormulaOwner { get; set; }
    }
}
