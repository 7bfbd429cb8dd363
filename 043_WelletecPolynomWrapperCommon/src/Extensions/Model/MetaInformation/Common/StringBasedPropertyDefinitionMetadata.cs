/*
 * Defines the comparison metadata shared by text properties: one case-sensitivity option and a
 * fixed set of operations. These are registered in the constructor and then bound together, and
 * properties of this kind are marked comparable. Because Define is sealed here, subclasses supply
 * only a name and icon code and cannot change the operation set.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
	/// <summary>
	/// Текстовое свойство
	/// </summary>
	public abstract class StringBasedPropertyDefinitionMetadata : PropertyDefinitionMetadata
	{
		/// <summary>
		/// Passed unchanged to every text operation; NullValue and AnyValue use the constructor
		/// without an options argument.
		/// </summary>
		private const int TextOperationOptions = 3;

		protected StringBasedPropertyDefinitionMetadata(string name, int iconCode)
			: base(name, iconCode)
		{
			// Define runs first so that the option and operations exist by the time
			// BindOperationsAndOptions is called.
			Define();
			BindOperationsAndOptions();
		}

		public override bool IsComparable => true;

		/// <summary>
		/// Registers one option and twelve operations: ten text operations that all take
		/// TextOperationOptions, plus NullValue and AnyValue from the common operations.
		/// </summary>
		internal sealed override void Define()
		{
			AddOption(new ComparisonOption((int)StringBasedComparisonOptions.CaseSensitive, StringResources.MetaInformationPropertyDefinitionCaseSensitive));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.Contains, StringResources.MetaInformationPropertyDefinitionContains, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.NotContains, StringResources.MetaInformationPropertyDefinitionNotContains, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.IsContained, StringResources.MetaInformationPropertyDefinitionIsContained, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.IsNotContained, StringResources.MetaInformationPropertyDefinitionIsNotContained, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.StartsWith, StringResources.MetaInformationPropertyDefinitionStartsWith, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.EndsWith, StringResources.MetaInformationPropertyDefinitionEndsWith, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionExactEqual, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqualWith, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.Match, StringResources.MetaInformationPropertyDefinitionMatch, TextOperationOptions));
			AddOperation(new ComparisonOperation((int)StringBasedComparisonOperation.Iso13399, StringResources.MetaInformationPropertyDefinitionIso13399, TextOperationOptions));
			// These two come from CommonComparisonOperation rather than the string enum, so they
			// apply to text properties as common operations.
			AddOperation(new ComparisonOperation((int)CommonComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
			AddOperation(new ComparisonOperation((int)CommonComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));
		}
	}
}
