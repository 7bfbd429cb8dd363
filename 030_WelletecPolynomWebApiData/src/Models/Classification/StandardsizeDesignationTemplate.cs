/*
 * Classifiable designation template whose template properties list starts empty rather than null,
 * so entries can be added directly.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification
{
  public class StandardsizeDesignationTemplate : ClassifiableObject, IStandardsizeDesignationTemplate
  {
    /// <inheritdoc/>
    public List<IStandardsizeTemplateProperties> Properties { get; set; } = [];
  }
}
