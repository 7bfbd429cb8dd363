/*
 * Links a restricted list to a group property owner by identifier references, with a boolean
 * Value.
 */
namespace Welletec.Polynom.Web.Api.Data.RestrictedLists;

using Base;

public class RestrictedListGroupPropertyOwnerItem : IdentifiableObject
{
	public IdentifiableObject RestrictedList { get; set; }
	public IdentifiableObject GroupPropertyOwner { get; set; }
	public bool Value { get; set; }
}
