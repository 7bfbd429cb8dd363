/*
 * Gives a locatable object one fixed place in the classification tree, with the object itself as
 * the location's only argument, used as the default location, only producer and only possible
 * location.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

public class MultiCatalogedElementLocationableObjectInfo
    : LocationableObjectInfo {
    public MultiCatalogedElementLocationableObjectInfo(ILocateableApiObject locateableApiObject)
        : base(locateableApiObject) {
    }

    /// <summary>
    /// The cast throws InvalidCastException when the wrapped object does not implement
    /// IGroupPropertyOwner.
    /// </summary>
    internal IGroupPropertyOwner GroupPropertyOwner => (IGroupPropertyOwner)LocateableApiObject;

    public override Location DefaultLocation =>
        new(typeof(Properties.Extensions.Model.StandardReferences.TreeView.ClassificationTree),
            [LocateableApiObject] );

    public override IEnumerable<Type> GetLocationProducers() =>
        [typeof(StandardReferences.TreeView.ClassificationTree)];

    /// <summary>
    /// The producer type is not checked, so any argument yields the same single location.
    /// </summary>
    public override IEnumerable<Location> GetPossibleLocations(Type locationProducer) => [DefaultLocation];
}
