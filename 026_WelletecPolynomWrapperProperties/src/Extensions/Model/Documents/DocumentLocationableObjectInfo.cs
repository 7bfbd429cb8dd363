/*
 * Determines where a document can appear in the classification tree. Its default location pairs
 * the document with its owner group. Its possible locations pair the document with each of its
 * parent groups. Parent groups that are reference entries also add one location for each of their
 * entry item data.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

internal class DocumentLocationableObjectInfo : LocationableObjectInfo
{
    public DocumentLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
    {
    }

    /// <summary>
    /// A direct cast, so it throws InvalidCastException if the wrapped object is not an IDocument.
    /// </summary>
    internal IDocument Document => (IDocument) LocateableApiObject;

    public override Location DefaultLocation =>
        new(typeof(ClassificationTree), [Document, Document.OwnerGroup]);

    public override IEnumerable<Type> GetLocationProducers() => [typeof(ClassificationTree)];

    public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
    {
        var locations = Document.ParentGroups.Select(node => new Location(
                typeof(ClassificationTree),
                [Document, node as ILocateableApiObject]
            ))
            .ToList();

        // A reference-entry parent already got its own location in the first pass. Here it adds
        // one more location for each item, so a reference with two items yields three locations in
        // total.
        foreach (var reference in Document.ParentGroups.OfType<IReferenceEntry>())
        {
            foreach (var item in reference.ReferenceEntryItemData)
            {
                locations.Add(new Location(typeof(ClassificationTree), [Document, item]));
            }
        }

        return locations;
    }
}
