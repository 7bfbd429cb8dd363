#pragma warning disable 1591
using ModelSubscriptionDispatcher = Welletec.Polynom.Common.Subscriptions.IPublisher;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    /// <summary>
    /// <para lang="en">Comparing condition definition
    /// </para>
    /// <para lang="ru">Определение сравниваемого условия
    /// </para>
    /// </summary>
    public interface IComparingConditionDefinition : Common.Extensions.Model.Presentation.IAbleToHaveChangeableName
        , ModelSubscriptionDispatcher
        , IStoreable
        , IDeleteable
        , Common.Extensions.Model.Codification.ICodeableApiObject
        , Common.Extensions.Model.Codification.IHavingSiblings
        , IAbleToHaveConflict
        , IObjectWithCalculatableRight
    {
        /// <summary>
        /// Данные сравниваемого условия
        /// </summary>
        IComparingConditionDefinitionData Data { get; }

        /// <summary>
        /// <para lang="en">OperationCode optimized for runtime.
        /// </para>
        /// <para lang="ru">Код операции, оптимизированный для работы.
        /// </para>
        /// </summary>
        int Operation { get; set; }

        #region Options
        /// <summary>
        /// <para lang="en">Combination of options
        /// </para>
        /// <para lang="ru">Сочетание опций
        /// </para>
        /// </summary>
        int Options { get; set; }
        #endregion Options

        #region IsMandatory
        /// <summary>
        /// <para lang="en">Flag indicating obligatory condition
        /// </para>
        /// <para lang="ru">Признак обязательного условия
        /// </para>
        /// </summary>
        bool IsMandatory { get; set; }
        #endregion IsMandatory

        /// <summary>
        /// <para lang="en">Link definition
        /// </para>
        /// <para lang="ru">Определение связи
        /// </para>
        /// </summary>
        ILinkDefinition LinkDefinition { get; }

        /// <summary>
        /// <para lang="en">End of link definition which is considered.
        /// </para>
        /// <para lang="ru">Рассматриваемый конец определения связи.
        /// </para>
        /// </summary>
        IComparingConditionDefinitionEnd Source { get; }

        /// <summary>
        /// <para lang="en">End to which the link goes.
        /// </para>
        /// <para lang="ru">Конец, к которому идет связь.
        /// </para>
        /// </summary>
        IComparingConditionDefinitionEnd Destination { get; }

        /// <summary>
        /// <para lang="en">Metadata of the comparing condition definition.
        /// </para>
        /// <para lang="ru">Метаданные определения сравниваемого условия
        /// </para>
        /// </summary>
        IComparingConditionDefinitionMetadata Metadata { get; }

        /// <summary>
        /// Read-only comparison type that belongs to this definition.
        /// </summary>
        PropertyDefinitionMixedComparisonType CurrentType { get; }

        /// <summary>
        /// Operation has a setter, but this method is the way to recompute it from the definition's
        /// current state.
        /// </summary>
        void UpdateOperation();

        /// <summary>
        /// <para lang="en">
        /// Get PropertyDefinition for PropertyValueAssignation.
        /// </para>
        /// <para lang="ru">
        /// Получить свойство для назначения значения свойства.
        /// </para>
        /// </summary>
        /// <returns></returns>
        PropertyDefinitions.IPropertyDefinition GetPropertyDefinitionForPropValueAssignation();

        #region UpdatePropertyDefinitionForPropValueAssignation

        /// <summary>
        /// <para lang="en">
        /// Update PropertyDefinition for PropertyValueAssignation.
        /// </para>
        /// <para lang="ru">
        /// Обновить свойство для назначения значения свойства.
        /// </para>
        /// </summary>
        void UpdatePropertyDefinitionForPropValueAssignation();
        #endregion UpdatePropertyDefinitionForPropValueAssignation


    }
}
#pragma warning restore 1591
