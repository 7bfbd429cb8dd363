/*
 * Describes where a document catalog can be shown: only in the classification tree, with the
 * catalog itself as the single location.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

internal class DocumentCatalogLocationableObjectInfo : LocationableObjectInfo
{
    public DocumentCatalogLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
    {
    }

    /// <summary>
    /// Assumes that the wrapped object implements IDocumentCatalog; the cast throws otherwise.
    /// </summary>
    private IDocumentCatalog DocumentCatalog => (IDocumentCatalog) LocateableApiObject;

    public override Location DefaultLocation
    {
        get => new Location(typeof(ClassificationTree), DocumentCatalog);
    }

    public override IEnumerable<Type> GetLocationProducers()
    {
        return new[] {typeof(ClassificationTree)};
    }

    public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
    {
        // The producer argument is ignored, and only the default location is offered.
        return new[] {DefaultLocation};
    }
}
