using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

    /// <summary>
    /// Calculation formula: a body with ordered parameters, kept in a formula group and reached
    /// through appointers, appointed formulas and owner formulas.
    /// </summary>
    public interface IFormula : IStringAttributeOwner, IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, IIdentificable, IAbleToDie, IObjectWithCalculatableRight, IDeleteable, Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupMember, Polynom.Wrapper.Common.Extensions.Model.Codification.ICodeableApiObject, Polynom.Wrapper.Common.Extensions.Model.Codification.IHavingSiblings, Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription, Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId
    {
        IFormulaData Data { get; }

        /// <summary>
        /// Formula text; parameters are bound to it by their own Body.
        /// </summary>
        string Body { get; set; }

        /// <summary>
        /// Every appointer that uses this formula, across all appointment nodes.
        /// </summary>
        IModelCollection<IFormulaAppointer> AllAppointers { get; }

        IModelCollection<IAppointedFormula> AppointedFormulas { get; }

        IModelCollection<IOwnerFormula> InOwnerFormulas { get; }

        IFormulaGroup OwnerGroup { get; set; }

        IModelCollection<IFormulaParameter> Parameters { get; }

        /// <summary>
        /// Index of the parameter in Parameters; pair it with ParametersMove so the order stays
        /// consistent.
        /// </summary>
        int ParametersIndexOf(IFormulaParameter formulaParameter);
        /// <summary>
        /// Moves a parameter from oldIndex to newIndex in the ordered list; both indexes refer to
        /// positions in Parameters.
        /// </summary>
        void ParametersMove(int oldIndex, int newIndex);

        /// <summary>
        /// Вычисление формулы
        /// </summary>
        /// <param name="propertyDefinitionType">Тип свойства для которого вычисляется значение</param>
        /// <param name="owner">Объект на котором вычисляется свойство</param>
        IPropertyValueCommon TestEvaluate(PropertyDefinitionType propertyDefinitionType, IPropertyOwner owner = null);
        /// <summary>
        /// Test evaluation driven by a property definition; owner may be null, as with the
        /// type-based overload.
        /// </summary>
        IPropertyValueCommon TestEvaluate(IPropertyDefinition propDef, IPropertyOwner owner = null);

        /// <summary>
        /// Вычисление свойства с помощью формулы без явным присваиванием
        /// </summary>
        IPropertyValueCommon Evaluate(IPropertyOwner owner, IPropertyDefinition propDef);

        /// <summary>
        /// Вычисление свойства с помощью формулы без явным присваивания и указанием значения параметра формулы типа ссылка на бизнес-процесс
        /// </summary>
        IPropertyValueCommon Evaluate(IContractProperty property);

        /// <summary>
        /// Перемещает формулу в другую папочку
        /// Также см. CanMoveTo()
        /// </summary>
        void MoveTo(IFormulaGroup formulaGroup);
        /// <summary>
        /// Возможность перемещения формулы в другую папочку
        /// </summary>
        bool CanMoveTo(IFormulaGroup formulaGroup);

        /// <summary>
        /// Создает копию формулы в указанной группе. При этом само тело формулы и параметры не копируются, только связь параметра с телом формулы.
        /// При копировании формулы в формулу с параметром типа "ссылка на бизнес-процесс": если группа, в которую копируется формула, не пустая, то ссылка на параметр типа "ссылка на бизнес-процесс"
        /// не копируется. Если группа, в которую копируется формула, пустая, ссылка на параметр типа "ссылка на бизнес-процесс" копируется. Остальные параметры копируются полностью.
        /// </summary>
        /// <param name="formulaGroup">Группа, в которую копируется формула</param>
        /// <param name="nameOfCopy">Имя создаваемой копии формулы</param>
        /// <returns>Созданная копия формулы</returns>
        IFormula CopyTo(IFormulaGroup formulaGroup, string nameOfCopy);
    }
}
