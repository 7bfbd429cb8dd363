/*
 * Classifiable search hit whose Applicability defaults to Allowed, exposed through
 * IApplicableObject.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;
using Classification;
using Interfaces.Base;

public class SearchResultItem : ClassifiableObject, IApplicableObject
{
  public Applicability Applicability { get; set; } = Applicability.Allowed;
}
