/*
 * Describes string-typed properties for comparison. During construction it registers a
 * case-sensitivity option and the text and unary comparison operations, then binds them.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
	/// <summary>
	/// Базовый класс описателя свойства со строковым типом. Определяет для свойства операторы сравнения со строкой.
	/// </summary>
	public abstract class StringBasedPropertyDefinitionMetadata : PropertyDefinitionMetadata
	{
		protected StringBasedPropertyDefinitionMetadata(string name, int iconCode)
			: base(name, iconCode)
		{
			// This order puts the option and operations in place before BindOperationsAndOptions
			// runs.
			Define();
			BindOperationsAndOptions();
		}

		/// <inheritdoc />
		public override bool IsComparable => true;

		/// <summary>
		/// The method is sealed, so every derived string-based description shares this exact set of
		/// one option and twelve operations.
		/// </summary>
		internal sealed override void Define()
		{
			// All ten text operations share group 3.
			var groupNumber = 3;

			// Case sensitivity is the only option this description offers.
			AddOption(new ComparisonOption((int)TextBasedComparisonOption.CaseSensitive,
				StringResources.MetaInformationPropertyDefinitionCaseSensitive));

			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.Contains,
				StringResources.MetaInformationPropertyDefinitionContains, groupNumber));
			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.NotContains,
				StringResources.MetaInformationPropertyDefinitionNotContains, groupNumber));

			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.IsContained,
				StringResources.MetaInformationPropertyDefinitionIsContained, groupNumber));
			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.IsNotContained,
				StringResources.MetaInformationPropertyDefinitionIsNotContained, groupNumber));

			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.StartsWith,
				StringResources.MetaInformationPropertyDefinitionStartsWith, groupNumber));
			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.EndsWith,
				StringResources.MetaInformationPropertyDefinitionEndsWith, groupNumber));

			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.Equal,
				StringResources.MetaInformationPropertyDefinitionExactEqual, groupNumber));
			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.NotEqual,
				StringResources.MetaInformationPropertyDefinitionNotEqualWith, groupNumber));

			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.Match,
				StringResources.MetaInformationPropertyDefinitionMatch, groupNumber));

			AddOperation(new ComparisonOperation((int)TextBasedComparisonOperation.Iso13399,
				StringResources.MetaInformationPropertyDefinitionIso13399, groupNumber));

			// NullValue and AnyValue come from CommonComparisonOperation rather than the text
			// enumeration, and they are the only operations placed in the unary group.
			AddOperation(new ComparisonOperation((int)CommonComparisonOperation.NullValue,
				StringResources.MetaInformationPropertyDefinitionNullValue, (int)ComparisonOperationGroup.Unary));

			AddOperation(new ComparisonOperation((int)CommonComparisonOperation.AnyValue,
				StringResources.MetaInformationPropertyDefinitionAnyValue, (int)ComparisonOperationGroup.Unary));
		}
	}
}
