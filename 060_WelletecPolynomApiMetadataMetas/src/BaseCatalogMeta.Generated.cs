/*
 * Builds metadata for one object type out of three caller-supplied interface descriptors alone; it
 * adds no attribute, collection or operation descriptors of its own.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BaseCatalogMeta : ApiObjectMeta
	{
		public BaseCatalogMeta(ObjectType objectType, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta)
			: base(objectType)
		{
			RegisterInterface<IntfLocateableApiObjectMeta>(intfLocateableApiObjectMeta);
			RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
			RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
		}
	}
}
