/*
 * Declares metadata for a context type that registers nothing beyond what ApiObjectMeta sets up
 * from the object type.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BusinessProcessContextMeta : ApiObjectMeta
	{
		public BusinessProcessContextMeta(ObjectType objectType)
			: base(objectType)
		{
		}
	}
}
