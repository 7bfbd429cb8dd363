/*
 * Registers two interface metas for a ticket concept appointer and adds no attributes, collections
 * or operations of its own.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TicketConceptAppointerMeta : ApiObjectMeta
{
	public TicketConceptAppointerMeta(ObjectType objectType, IntfConceptAppointerMeta intfConceptAppointerMeta,
		IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
		: base(objectType)
	{
		RegisterInterface(intfConceptAppointerMeta);
		RegisterInterface(intfAbleToHaveIdMeta);
	}
}
