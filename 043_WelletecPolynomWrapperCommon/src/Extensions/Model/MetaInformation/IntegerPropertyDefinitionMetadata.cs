/*
 * Describes the Integer property type, with its comparison operations and a Nearest option that
 * can be attached to the four ordering operations. When Nearest is set in the options,
 * IsAggregateOperation reports true. GetAggregateOperationResult then reduces all candidate values
 * to one: the largest for Less and LessOrEqual, or the smallest for Greater and GreaterOrEqual.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>
    /// метамодель для типа свойства Целое.
    /// </summary>
    public class IntegerPropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        /// <summary>
        /// Конструктор объекта <see cref="IntegerPropertyDefinitionMetadata"/>.
        /// </summary>
        public IntegerPropertyDefinitionMetadata() : base(StringResources.MetaInformationInteger)
        {
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Перечисление <see cref="IntegerComparisonOperation"/> операций, допустимых для типа свойства Целое.
        /// </summary>
        internal sealed override void Define()
        {
            // The Nearest option is added before the operations that reference its id. Only
            // Greater, GreaterOrEqual, Less and LessOrEqual list it, so Equal, NotEqual, NullValue
            // and AnyValue accept no options.
            AddOption(new ComparisonOption((int)IntegerComparisonOptions.Nearest, StringResources.MetaInformationPropertyDefinitionNearest));
            AddOperation(new ComparisonOperation((int)IntegerComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual));
            AddOperation(new ComparisonOperation((int)IntegerComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual));
            AddOperation(new ComparisonOperation((int)IntegerComparisonOperation.Greater, StringResources.MetaInformationPropertyDefinitionGreater, (int)IntegerComparisonOptions.Nearest));
            AddOperation(new ComparisonOperation((int)IntegerComparisonOperation.GreaterOrEqual, StringResources.MetaInformationPropertyDefinitionGreaterOrEqual, (int)IntegerComparisonOptions.Nearest));
            AddOperation(new ComparisonOperation((int)IntegerComparisonOperation.Less, StringResources.MetaInformationPropertyDefinitionLess, (int)IntegerComparisonOptions.Nearest));
            AddOperation(new ComparisonOperation((int)IntegerComparisonOperation.LessOrEqual, StringResources.MetaInformationPropertyDefinitionLessOrEqual, (int)IntegerComparisonOptions.Nearest));
            AddOperation(new ComparisonOperation((int)IntegerComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)IntegerComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));
        }

        /// <inheritdoc />
        public override bool IsAggregateOperation(int options)
        {
            // The options are a bit set, and the operation is aggregate whenever the Nearest bit
            // is among them, whatever other bits are set.
            return ((IntegerComparisonOptions)options).HasFlag(IntegerComparisonOptions.Nearest);
        }

        /// <inheritdoc />
        public override IPropertyValueCommon GetAggregateOperationResult(int operation, IEnumerable<IPropertyValueCommon> allValues)
        {
            // The nearest value lies on the side the operation allows. For example, with
            // candidates 3, 7 and 9, Less and LessOrEqual pick 9 and Greater and GreaterOrEqual
            // pick 3. Max and Min use the values' default comparer and return null for an empty
            // sequence, and any other operation falls through to the base implementation.
            switch ((IntegerComparisonOperation)operation)
            {
                case IntegerComparisonOperation.Less:
                case IntegerComparisonOperation.LessOrEqual:
                    return allValues.Max();
                case IntegerComparisonOperation.Greater:
                case IntegerComparisonOperation.GreaterOrEqual:
                    return allValues.Min();
                default:
                    return base.GetAggregateOperationResult(operation, allValues);
            }
        }

        /// <inheritdoc />
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.Numeric;

        /// <summary>
        /// ИД типа свойства.
        /// </summary>
        public override Guid Id => Guid.Parse("DDF29044-F2DA-4457-9CA2-CA0F1E6501A6");

        /// <summary>
        /// Тип метадаты метасвойства.
        /// </summary>
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Integer;

        /// <summary>
        /// Возвращает или задает флаг, является ли тип свойства сравнимым.
        /// </summary>
        public override bool IsComparable => true;
    }
}
