/*
 * Tells the location system where a viewpoint appears: only in ClassificationTree, at a single
 * location whose path is the viewpoint followed by its owner group.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

internal class ViewpointLocationableObjectInfo : LocationableObjectInfo
{
    public ViewpointLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
    {
    }

    /// <summary>
    /// The cast throws InvalidCastException on access if the wrapped object is not an IViewpoint.
    /// </summary>
    internal IViewpoint Viewpoint => (IViewpoint)LocateableApiObject;

    public override Location DefaultLocation
    {
        get
        {
            // A new Location is built on every read.
            return new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Viewpoint, Viewpoint.OwnerGroup });
        }
    }

    public override IEnumerable<Type> GetLocationProducers()
    {
        return new[]
        {
            typeof(ClassificationTree)
        };
    }

    /// <summary>
    /// locationProducer is not checked, so the default location is returned for any type passed in.
    /// </summary>
    public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
    {
        return new []
        {
            DefaultLocation
        };
    }
}
