/*
 * Declares the options and comparison operations that floating-point properties offer, and reduces
 * a set of values to one result when the Nearest option makes a comparison an aggregate. The
 * constructor registers everything through Define. IsAggregateOperation tells whether Nearest is
 * set, and GetAggregateOperationResult then picks the maximum or the minimum of the values,
 * depending on the direction of the comparison.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
	/// <summary>
	/// Число с плавающей точкой
	/// </summary>
	public class DoublePropertyDefinitionMetadata : PropertyDefinitionMetadata
	{
		/// <summary>
		/// Создает метаданные характеристики типа "Число с плавающей точкой".
		/// </summary>
		public DoublePropertyDefinitionMetadata()
			: base(StringResources.MetaInformationDouble, 0)
		{
			Define();
			BindOperationsAndOptions();
		}

		/// <summary>
		/// Only the four ordered comparisons get the combined PartialEntry and Nearest flags;
		/// equality, the containment operations and the null and any checks get 0. In
		/// DoublePropertyValueProxy.Suited, Greater without PartialEntry needs the value's whole
		/// range above the pattern's upper bound, while with PartialEntry only its upper bound must
		/// exceed it.
		/// </summary>
		internal sealed override void Define()
		{
			//1. Options
			AddOption(new ComparisonOption((int)DoubleComparisonOptions.PartialEntry
				, StringResources.MetaInformationPropertyDefinitionPartialEntry));
			AddOption(new ComparisonOption((int)DoubleComparisonOptions.Nearest
				, StringResources.MetaInformationPropertyDefinitionNearest));

			//2. Operations
			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.Equal
				, StringResources.MetaInformationPropertyDefinitionEqual, 0));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.NotEqual
				, StringResources.MetaInformationPropertyDefinitionNotEqual, 0));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.Greater
				, StringResources.MetaInformationPropertyDefinitionGreater
				, (int)(DoubleComparisonOptions.PartialEntry | DoubleComparisonOptions.Nearest)));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.GreaterOrEqual
				, StringResources.MetaInformationPropertyDefinitionGreaterOrEqual
				, (int)(DoubleComparisonOptions.PartialEntry | DoubleComparisonOptions.Nearest)));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.Less
				, StringResources.MetaInformationPropertyDefinitionLess
				, (int)(DoubleComparisonOptions.PartialEntry | DoubleComparisonOptions.Nearest)));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.LessOrEqual
				, StringResources.MetaInformationPropertyDefinitionLessOrEqual
				, (int)(DoubleComparisonOptions.PartialEntry | DoubleComparisonOptions.Nearest)));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.Contains
				, StringResources.MetaInformationPropertyDefinitionContainsDouble, 0));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.NotContains
				, StringResources.MetaInformationPropertyDefinitionNotContainsDouble, 0));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.IsContained
				, StringResources.MetaInformationPropertyDefinitionIsContainedDouble, 0));

			AddOperation(new ComparisonOperation((int)DoubleComparisonOperation.IsNotContained
				, StringResources.MetaInformationPropertyDefinitionIsNotContainedDouble, 0));

			AddOperation(new ComparisonOperation((int)CommonComparisonOperation.NullValue
				, StringResources.MetaInformationPropertyDefinitionNullValue, 0));

			AddOperation(new ComparisonOperation((int)CommonComparisonOperation.AnyValue
				, StringResources.MetaInformationPropertyDefinitionAnyValue, 0));
		}

		public override bool IsAggregateOperation(int options)
		{
		    var doubleComparisonOptions = (DoubleComparisonOptions)options;

			// Only Nearest is checked here, so PartialEntry alone, or an options value of 0, gives
			// false.
			return doubleComparisonOptions.HasFlag(DoubleComparisonOptions.Nearest);
		}

		public override IPropertyValueCommon GetAggregateOperationResult(int operation, IEnumerable<IPropertyValueCommon> allValues)
		{
		    var doubleOperation = (DoubleComparisonOperation)operation;

			// Less and LessOrEqual return the largest value and Greater and GreaterOrEqual the
			// smallest; for example, the values 3, 7 and 10 under Less give 10. Max and Min order
			// the elements through the default comparer, which DoublePropertyValueProxy supports
			// through IComparable by delegating to CompareTo.
			switch (doubleOperation)
			{
				case DoubleComparisonOperation.Less:
				case DoubleComparisonOperation.LessOrEqual:
					return allValues.Max();
				case DoubleComparisonOperation.Greater:
				case DoubleComparisonOperation.GreaterOrEqual:
					return allValues.Min();
			}

			// Every other operation, the containment ones included, is left to the base
			// implementation.
			return base.GetAggregateOperationResult(operation, allValues);
		}

		/// <inheritdoc />
		public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Double;

		/// <inheritdoc />
		public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType =>
			PropertyDefinitionMixedComparisonType.Numeric;

		/// <inheritdoc />
		public override Guid Id => Guid.Empty;

		/// <inheritdoc />
		public override bool IsComparable => true;
	}
}
