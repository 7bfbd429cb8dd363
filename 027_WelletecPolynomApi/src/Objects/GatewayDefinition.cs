/*
 * Gateway definition that adds nothing to BusinessProcessItemDefinition; its constructor just
 * forwards the metadata and object id to the base.
 */
#region

using System.ComponentModel;
using Welletec.Polynom.Api.Metadata.Metas;

#endregion

namespace Welletec.Polynom.Api.Objects;

internal class GatewayDefinition : BusinessProcessItemDefinition, IGatewayDefinition, IBusinessProcessItemDefinition, IApiObject, IApiEntity, INotifyPropertyChanged
{
	#region Constructors

	public GatewayDefinition(ApiObjectMeta apiObjectMeta, int objectId)
		: base(apiObjectMeta, objectId)
	{
	}

	#endregion
}
