/*
 * Adds one Color attribute, registered by name only, to the members inherited from
 * PropertyValueMeta.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class ColorPropertyValueMeta : PropertyValueMeta
	{
		public ColorPropertyValueMeta(ObjectType objectType)
			: base(objectType)
		{
			Color = RegisterAttributeMeta("Color");
		}

		public AttributeMeta Color { get; }
	}
}
