/*
 * Adds no members of its own; it only forwards the object type and both interface metas to
 * SimpleRowPropertyDefinitionItemMeta.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class SetPropertyDefinitionItemMeta : SimpleRowPropertyDefinitionItemMeta
{
	public SetPropertyDefinitionItemMeta(
		ObjectType objectType, 
		IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, 
		IntfAbleToHaveIdMeta intfAbleToHaveIdMeta
	)
		: base(objectType, intfDeleteableApiObjectMeta, intfAbleToHaveIdMeta)
	{
	}
}
