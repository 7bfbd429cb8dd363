/*
 * Classifiable group of viewpoints with a string Id, empty by default, and a class id.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification;

public class ViewpointGroup : ClassifiableGroup, ILocateableObject
{
    public string Id { get; set; } = string.Empty;

    public string ClassId { get; set; }
}
