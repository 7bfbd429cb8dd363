/*
 * Gateway item with no members of its own, which only passes the metadata and object id to
 * BusinessProcessItem.
 */
#region

using System.ComponentModel;
using Welletec.Polynom.Api.Metadata.Metas;

#endregion

namespace Welletec.Polynom.Api.Objects;

internal class Gateway : BusinessProcessItem, IGateway, IBusinessProcessItem, IApiObject, IApiEntity, INotifyPropertyChanged
{
	#region Constructors

	public Gateway(ApiObjectMeta apiObjectMeta, int objectId)
		: base(apiObjectMeta, objectId)
	{
	}

	#endregion
}
