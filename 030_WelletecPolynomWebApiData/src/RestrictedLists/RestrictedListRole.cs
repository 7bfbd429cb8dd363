/*
 * Associates a role with a restricted list by references, carrying a boolean Value.
 */
namespace Welletec.Polynom.Web.Api.Data.RestrictedLists;

using Base;

public class RestrictedListRole : IdentifiableObject
{
	public bool Value { get; set; }
	public IdentifiableObject Role { get; set; }
	public IdentifiableObject RestrictedList { get; set; }
}
