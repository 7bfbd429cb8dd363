/*
 * Declares the binary property value type as a RawPropertyValueMeta that adds no members of its
 * own.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BinaryPropertyValueMeta : RawPropertyValueMeta
	{
		public BinaryPropertyValueMeta(ObjectType objectType)
			: base(objectType)
		{
		}
	}
}
