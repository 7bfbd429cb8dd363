using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing
{
    /// <summary>
    /// Достоинство понятия.
    /// </summary>
    public interface IConceptPropertySource : IContractPropertySource, IAbsoluteCodeableApiObject, IPropertyQualifier,
        ISinglePropertyValueOwner, IFormulaTargetQualifier, ISearchConditionTargetQualifier, IObjectWithCalculatableRight
    {
        /// <summary>
        /// Данные.
        /// </summary>
        IConceptPropertySourceData Data { get; }

        /// <summary>
        /// Признак того, что ёто достоинство является наследуемым.
        /// </summary>
        bool IsInherited { get; }

        /// <summary>
        /// Понятие.
        /// </summary>
        IConcept Concept { get; }

        /// <summary>
        /// Условия выборки, в которые входит.
        /// </summary>
        IModelCollection<ISimpleCondition> InPropertyConditions { get; }

        /// <summary>
        /// Запросы выборки, в которые входит.
        /// </summary>
        IModelCollection<IPropertySource> InPropertySources { get; }

        /// <summary>
        /// Статистика удаления.
        /// </summary>
        IReadOnlyList<IStatisticItem> Statistic { get; }

        /// <summary>
        /// Получить все запросы выборки.
        /// </summary>
        List<IPropertySource> GetAllInPropertySources();

        /// <summary>
        /// Получить наследников.
        /// </summary>
        List<IConceptPropertySource> GetInheritors();

        /// <summary>
        /// Walks up the inheritance links to the source that all inherited copies come from.
        /// </summary>
        IConceptPropertySource GetRootOfConceptPropertySourceHierarchy();

        /// <summary>
        /// Задать новое имя, которое будет установлено у данного объекта и у наследников.
        /// </summary>
        void SetDisplayNameIncludingInheritors(string newDisplayName);
    }
}
