/*
 * Exposes a user task's stored business-process display items as a read-only collection, obtained
 * from the inherited EnsureManagedCollection helper using a metadata key and a private backing
 * field passed by reference.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

using M = Welletec.Polynom.Api.Metadata.Meta.Meta;


namespace Welletec.Polynom.Api.Objects
{
	internal class UserTask : BusinessProcessItem, IUserTask
	{
		private ManagedApiCollection _businessProcessDisplayStoredItems;

		public UserTask(ApiObjectMeta apiObjectMeta, int objectId)
			: base(apiObjectMeta, objectId)
		{
		}

		public IApiReadOnlyCollection<IBusinessProcessDisplayItemStored> BusinessProcessDisplayStoredItems
		{
			get { return EnsureManagedCollection<IBusinessProcessDisplayItemStored>(M.UserTask.BusinessProcessDisplayStoredItems, ref _businessProcessDisplayStoredItems); }
		}
	}
}
