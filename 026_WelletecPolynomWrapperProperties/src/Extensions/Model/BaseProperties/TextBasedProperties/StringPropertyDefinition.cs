/*
 * Declares the main part of StringPropertyDefinition, a TextBasedPropertyDefinition for string
 * properties. It exposes static location identifiers tied to StringPropertyDefinitionData, has a
 * constructor that passes everything to the base, and widens the allowed property source options.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;

public partial class StringPropertyDefinition
	: TextBasedPropertyDefinition, IStringPropertyDefinition {
	/// <summary>
	/// Taken from nameof, so it stays equal to the data class name if that class is renamed.
	/// </summary>
	public static string LocationClassId => nameof(StringPropertyDefinitionData);

	public static IRunTimeClass LocationDataRunTimeClass => StringPropertyDefinitionData.RunTimeClass();

	public StringPropertyDefinition (IStringPropertyDefinitionData data, IPropertiesModelRegistry registry,
		ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager) {}

	/// <summary>
	/// Adds UsedInModelFamiliesDefault to whatever source options the base class allows.
	/// </summary>
	public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions =>
		base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault;
}
