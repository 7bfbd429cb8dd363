using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface IComparingConditionDefinitionEnd

    /// <summary>
    /// Ties one end of a comparing condition definition to a link definition end; the other side is
    /// reached through OppositeEnd.
    /// </summary>
    public interface IComparingConditionDefinitionEnd : IModelObject, IObjectWithCalculatableRight
    {
        IComparingConditionDefinitionEndData Data { get; }
        IComparingConditionDefinition ComparingConditionDefinition { get; }
        IModelCollection<IPropertyQualifier> PropertyQualifiers { get; }
        ILinkDefinitionEnd LinkDefinitionEnd { get; }
        IComparingConditionDefinitionEnd OppositeEnd { get; }

        /// <summary>
        /// Returns a bool rather than throwing, so callers must check the result to know whether
        /// the qualifier was added.
        /// </summary>
        bool AddPropertyQualifier(IPropertyQualifier propertyQualifier);
        /// <summary>
        /// Проверяеи, возможно ли добавить квалификатор свойства. Для таблицы такая проверка не требуется (квалификатор добавляется прямо в нее).
        /// </summary>
        bool CanAddPropertyQualifier(IPropertyQualifier propertyQualifier);
        bool RemovePropertyQualifier(IPropertyQualifier propertyQualifier);
        /// <summary>
        /// Builds a condition for a whole property owner; the overload below targets a single table
        /// element value.
        /// </summary>
        ICustomCondition CreateCondition(IPropertyOwner propertyOwner);
        /// <summary>
        /// Создает условие для элемента таблицы. Если такое условие уже существует - по-новой не создается.
        /// </summary>
        ICustomCondition CreateCondition(IPropertyValueCommon propertyValue);
    }

    #endregion

    #region Interface IComparingConditionDefinitionMetadata

    public interface IComparingConditionDefinitionMetadata
    {
        /// <summary>
        /// Lists the comparison operations allowed for a comparing condition definition.
        /// </summary>
        IList<ComparisonOperation> ComparisonOperations { get; }
    }

    #endregion
}
