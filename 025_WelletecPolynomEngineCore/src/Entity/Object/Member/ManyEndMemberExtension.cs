/*
 * Extension methods that fetch a many-end member's items, passing the fetch flag and load type to
 * its GetItems, either from the member itself or by finding it on its owner by runtime role.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
	static class ManyEndMemberExtension
	{
		public static ICoreObjectCollectionPrivate GetManyEndMemberValues(this ICoreObject owner, IRunTimeRole member, bool fetch, DataObjectLoadType loadType)
		{
			// The owner must be a CoreObject, because any other ICoreObject makes this cast throw.
			return ((CoreObject)owner).GetManyEndMember(member).GetItems(fetch, loadType);
		}

		public static ICoreObjectCollectionPrivate GetManyEndMemberValues(this IManyEndMember manyEndMember, bool fetch, DataObjectLoadType loadType)
		{
			return manyEndMember.GetItems(fetch, loadType);
		}
	}
}
