/*
 * Describes the date-time kind of property definition and builds quick search queries over stored
 * date-time values. Assigning a proxy copies both the date-time and the UseTime flag from a
 * DateTimePropertyValueProxy. GetQuickSearchQuery turns a proxy and a comparison operation into
 * conditions on the Value field of DateTimePropertyValueData. It returns null in each case where
 * it builds no query. When the proxy's UseTime is false, most comparisons are widened to the 24
 * hours that start at the proxy's date-time.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.DateTime;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties
{
	public class DateTimePropertyDefinition : PropertyDefinition, IDateTimePropertyDefinition
	{
		public DateTimePropertyDefinition(IDateTimePropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, registry, subscriptionsManager)
		{
		}

		public static string LocationClassId => "DateTimePropertyDefinitionData";
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass LocationDataRunTimeClass => DateTimePropertyDefinitionData.RunTimeClass();

		/// <summary>
		/// Metadata for PropertyDefinitionType.DateTime is fetched on first read and then kept in
		/// Metadata.
		/// </summary>
		public override IPropertyDefinitionMetadata Meta => Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.DateTime));

		public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
		{
			return new DateTimePropertyValueProxy(Registry.CommonModelRegistry);
		}

		public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
		{
			var hybridPropertyValueProxy = (DateTimePropertyValueProxy)valueProxy;
			var dateTimePropertyValue = (IDateTimePropertyValue)propertyValue;

			// UseTime is copied along with Value, so the stored value takes the proxy's setting of
			// whether the time part counts.
			dateTimePropertyValue.Value = hybridPropertyValueProxy.Value;
			dateTimePropertyValue.UseTime = hybridPropertyValueProxy.UseTime;
		}

		public override ISearchQuery GetQuickSearchQuery(IPropertyValueProxy proxy, int operation, int options)
		{
			// A missing proxy, a null proxy value or any nonzero options all yield no query.
			if (proxy == null || proxy.IsNull)
				return null;

			if (options != 0)
				return null;

			var dateTimePropertyValueProxy = (DateTimePropertyValueProxy)proxy;
			var useTime = dateTimePropertyValueProxy.UseTime;
			var dateTime = dateTimePropertyValueProxy.Value;

			var comparisonOperation = (DateTimeComparisonOperation)operation;

			var query = GetDefaultSearchQuery();
			switch (comparisonOperation)
			{
				case DateTimeComparisonOperation.Equal:
					// Without time, equality becomes a 24-hour window: for a proxy value of 10 May
					// 00:00, it adds Value >= 10 May 00:00 and Value < 11 May 00:00.
					if (useTime)
						query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsEqual, dateTime);
					else
					{
						query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsGreaterOrEqual, dateTime);
						dateTime = dateTime + TimeSpan.FromDays(1);
						query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsLess, dateTime);
					}
					break;
				case DateTimeComparisonOperation.NotEqual:
					// Inequality is queried only with time; a not-equal comparison without time
					// returns null.
					if (useTime)
						query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsNotEqual, dateTime);
					else
						return null;
					break;
				case DateTimeComparisonOperation.Greater:
					// Without time, greater means after that 24-hour span: for 10 May 00:00 the
					// bound becomes Value >= 11 May 00:00.
					if (useTime)
						query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsGreater, dateTime);
					else
					{
						dateTime = dateTime + TimeSpan.FromDays(1);
						query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsGreaterOrEqual, dateTime);
					}
					break;
				case DateTimeComparisonOperation.GreaterOrEqual:
					// Uses the proxy value itself as the bound whether or not UseTime is set.
					query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsGreaterOrEqual, dateTime);
					break;
				case DateTimeComparisonOperation.LessOrEqual:
					// Without time, less-or-equal covers the whole span: the bound becomes Value <
					// dateTime plus one day.
					if (useTime)
						query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsLessOrEqual, dateTime);
					else
					{
						dateTime = dateTime + TimeSpan.FromDays(1);
						query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsLess, dateTime);
					}
					break;
				case DateTimeComparisonOperation.Less:
					query.Where(typeof(DateTimePropertyValueData), "Value", ComparisonMethod.IsLess, dateTime);
					break;
				// These operations return null rather than a query.
				case DateTimeComparisonOperation.None:
				case DateTimeComparisonOperation.NullValue:
				case DateTimeComparisonOperation.AnyValue:
					return null;
				default:
					// An int that matches no DateTimeComparisonOperation member throws
					// ArgumentOutOfRangeException.
					throw new ArgumentOutOfRangeException();
			}
			return query;
		}

		/// <summary>
		/// Adds UsedInModelFamiliesDefault to the flags the base allows.
		/// </summary>
		public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions=> base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault;
	}
}
