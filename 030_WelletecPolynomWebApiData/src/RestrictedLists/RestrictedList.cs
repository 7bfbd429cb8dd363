/*
 * Named restricted list with a description, a code for IHaveCode, and a mandatory flag.
 */
namespace Welletec.Polynom.Web.Api.Data.RestrictedLists;

using Base;
using Interfaces.Base;

public class RestrictedList : NamedObject, IHaveCode
{
  public string Description { get; set; }
  public string Code { get; set; }
  public bool IsMandatory { get; set; }
}
