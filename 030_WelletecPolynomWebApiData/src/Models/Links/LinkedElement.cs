/*
 * Extends a classifiable object with a list of further classifiable items; the list has no
 * initializer, so it is null until set.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

namespace Welletec.Polynom.Web.Api.Data.Models.Links
{
    public class LinkedElement : Classification.ClassifiableObject, ILinkedElement
    {
        public List<Data.Interfaces.Models.Classification.IClassifiableObject> MultiCatalogedItems { get; set; }
    }
}
