/*
 * Per-user switch that enables or disables one restricted list.
 */
namespace Welletec.Polynom.Web.Api.Data.Security
{
	using Base;
	using RestrictedLists;

	public class UserOptionsForRestrictedList : IdentifiableObject
  {
    public bool IsEnabled { get; set; }
    public RestrictedList RestrictedList { get; set; }
  }
}
