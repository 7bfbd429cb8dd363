/*
 * Describes where a link definition end can appear in tree views. By default it is one node in the
 * link-definition classification tree, and it can also appear under each classification group that
 * holds one of its linked elements. Callers get the tree types from GetLocationProducers and then
 * ask GetPossibleLocations for each type.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;
using System;
using System.Collections.Generic;
using System.Linq;
internal class LinkDefinitionEndLocationableObjectInfo: LocationableObjectInfo
{
    #region Constructs
    public LinkDefinitionEndLocationableObjectInfo(ILocateableApiObject locateableApiObject): base(locateableApiObject)
    {
    }
    #endregion
    /// <summary>
    /// The wrapped object is cast on every read, so wrapping anything that is not an
    /// ILinkDefinitionEnd throws InvalidCastException here.
    /// </summary>
    internal ILinkDefinitionEnd LinkDefinitionEnd => (ILinkDefinitionEnd)LocateableApiObject;
    public override Location DefaultLocation => new Location(typeof(LinkDefClassificationTree), new ILocateableApiObject[] { LinkDefinitionEnd });
    public override IEnumerable<Type> GetLocationProducers()
    {
        return new Type[] { typeof(LinkDefClassificationTree), typeof(ClassificationTree) };
    }
    public override IEnumerable<Location> GetPossibleLocations(System.Type locationProducer)
    {
        if(locationProducer == typeof(LinkDefClassificationTree))
        {
            return new Location[] { DefaultLocation };
        }
        else if(locationProducer == typeof(ClassificationTree))
        {
            // Each linked item yields one path [end, item, group] for every parent group of its
            // linked element. For example, two items whose elements have 3 and 1 parent groups
            // give 4 locations. A linked element that is not an IGroupPropertyOwner throws on the
            // cast. A group that is not locatable enters the path as null.
            return LinkDefinitionEnd.LinkedItem.SelectMany(element => ((IGroupPropertyOwner)element.LinkedElement).ParentGroups, (element, node) => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { LinkDefinitionEnd, element, node as ILocateableApiObject })).ToList();
        }
        else return new Location[0];
    }
}
