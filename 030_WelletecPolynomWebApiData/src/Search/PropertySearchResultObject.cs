namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;
using Classification;
using Interfaces.Base;

using System.Collections.Generic;

/// <summary>
/// Classifiable search hit that defaults to Allowed applicability. It carries nested objects and
/// several classification paths, each path an ordered list of named objects.
/// </summary>
public class PropertySearchResultObject : ClassifiableObject
{
  public Applicability Applicability { get; set; } = Applicability.Allowed;
  public List<ClassifiableObject> InnerObjects { get; set; }

  public List<List<NamedObject>> MultiClassificationPaths { get; set; }
}
