/*
 * Classifiable data model for a recently used item, recording where it applies, which defaults to
 * computer.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification
{
  public class RecentItem : ClassifiableObject, IRecentItem
  {
    /// <inheritdoc/>
    public Applicability Applicability { get; set; } = Applicability.Computer;
  }
}
