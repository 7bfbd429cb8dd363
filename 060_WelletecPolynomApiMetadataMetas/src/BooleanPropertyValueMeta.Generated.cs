/*
 * Adds a single Value attribute, registered by name only, to the members PropertyValueMeta already
 * provides.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BooleanPropertyValueMeta : PropertyValueMeta
	{
		public BooleanPropertyValueMeta(ObjectType objectType)
			: base(objectType)
		{
			Value = RegisterAttributeMeta("Value");
		}

		public AttributeMeta Value { get; }
	}
}
