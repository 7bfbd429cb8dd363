/*
 * Converts between UML aggregation strings and AggregationKind. Only the exact lower-case
 * "composite" and "shared" map to a kind; any other string, null included, gives None, and None or
 * an unlisted kind converts back to an empty string.
 */
namespace Welletec.Polynom.Engine.Metamodel.Enums
{
	public static class AggregationExtensions
	{
		private const string UmlComposite = "composite";
		private const string UmlAggregate = "shared";
		
		public static AggregationKind GetAggregationKind(this string umlAggregation)
		{
			switch (umlAggregation)
			{
				case UmlComposite:
					return AggregationKind.Composite;
				case UmlAggregate:
					return AggregationKind.Aggregate;
				default:
					return AggregationKind.None;
			}
		}

		public static string ToUmlAggregation(this AggregationKind kind)
		{
			switch (kind)
			{
				case AggregationKind.Composite:
					return UmlComposite;
				case AggregationKind.Aggregate:
					return UmlAggregate;
				default:
					return string.Empty;
			}
		}
	}
}
