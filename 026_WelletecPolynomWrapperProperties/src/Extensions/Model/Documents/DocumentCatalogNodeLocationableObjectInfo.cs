/*
 * Describes where a document group can be shown in the classification tree. This is the group
 * itself, plus two locations for every reference entry item linked to it.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

internal class DocumentCatalogNodeLocationableObjectInfo : LocationableObjectInfo
{
    public DocumentCatalogNodeLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
    {
    }

    /// <summary>
    /// Assumes that the wrapped object is a DocumentGroup; the cast throws otherwise.
    /// </summary>
    internal DocumentGroup DocumentGroup => (DocumentGroup) LocateableApiObject;

    public override Location DefaultLocation
    {
        get => new Location(typeof(ClassificationTree), DocumentGroup);
    }

    public override IEnumerable<Type> GetLocationProducers()
    {
        return new[] {typeof(ClassificationTree)};
    }

    public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
    {
        // The producer argument is ignored. The list always starts with the group's own location.
        var list = new List<Location> {DefaultLocation};

        // Each item adds one location for the item alone and one for the group paired with the
        // item. For example, two items give five locations.
        foreach (var item in ((IReferenceEntry) DocumentGroup).ReferenceEntryItemData)
        {
            list.Add(new Location(typeof(ClassificationTree), item));
            list.Add(new Location(typeof(ClassificationTree), DocumentGroup, item));
        }

        return list;
    }
}
