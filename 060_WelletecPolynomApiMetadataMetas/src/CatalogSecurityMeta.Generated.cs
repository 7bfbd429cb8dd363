/*
 * Extends StructureSecurityMeta with two right operations, RemoveRightAsyncBySubject and
 * AddRightAsyncBySubject, neither registered with an OperationOptions flag.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class CatalogSecurityMeta : StructureSecurityMeta
	{
		public CatalogSecurityMeta(ObjectType objectType)
			: base(objectType)
		{
			RemoveRightAsyncBySubject = RegisterOperationMeta("RemoveRightAsyncBySubject");
			AddRightAsyncBySubject = RegisterOperationMeta("AddRightAsyncBySubject");
		}

		public OperationMeta RemoveRightAsyncBySubject { get; }
		public OperationMeta AddRightAsyncBySubject { get; }
	}
}
