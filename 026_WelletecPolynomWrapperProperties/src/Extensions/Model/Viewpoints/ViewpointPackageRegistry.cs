/*
 * Creates and looks up the persistent records of the viewpoint package (catalogs, groups and
 * viewpoints) and wraps them as model objects through its factory. Each create method builds a
 * dictionary of initial member values, has the core object manager create a persistent record,
 * then wraps that record. Lookups by id go through the base class; lookups by data only wrap. Init
 * must run before catalogs or viewpoints are created, because both use the registry it stores.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

public class ViewpointPackageRegistry : ModelRegistry, IViewpointPackageRegistry
{
    /// <summary>
    /// Set by Init, not by the constructor, so it is null until Init runs.
    /// </summary>
    private IPropertiesModelRegistry _propertiesModelRegistry;

    public ViewpointPackageRegistry(IViewpointPackageFactory modelObjectsFactory, ICoreObjectManager objectManager) 
		: base(modelObjectsFactory, objectManager)
    {
        // Stored again under the narrower factory type so that the new property can expose the
        // viewpoint-specific create methods.
        ModelObjectsFactory = modelObjectsFactory;
    }

    public void Init(IPropertiesModelRegistry propertiesModelRegistry)
    {
        _propertiesModelRegistry = propertiesModelRegistry;
    }

    public new IViewpointPackageFactory ModelObjectsFactory { get; }

    #region Viewpoints

    public IViewpointCatalog CreateViewpointCatalog(IReference reference)
    {
        // The overloads without an id generate one with CombGuidHelper and pass it to the overload
        // that takes an id.
        return CreateViewpointCatalog(CombGuidHelper.NewGuid(), reference);
    }

    public IViewpointCatalog CreateViewpointCatalog(Guid id, IReference reference)
    {
        // reference must not be null, because its Data is read directly.
        var dictionary = new Dictionary<string, object>
        {
            { "Id", id },
            { "StandardReference", reference.Data }
        };
        IViewpointCatalogData data = _objectManager.Create<ViewpointCatalogData>(CoreObjectStorageType.Persistent, dictionary);
        IViewpointCatalog imdl = ModelObjectsFactory.CreateViewpointCatalog(data);
        // Also creates a sequence in the common registry, keyed by the new catalog's id.
        _propertiesModelRegistry.CommonModelRegistry.CreateSequence(imdl.Id);
        return imdl;
    }

    public IViewpointGroup CreateViewpointCatalogNode(IViewpointCatalog viewpointCatalog, string name)
    {
        return CreateViewpointCatalogNode(CombGuidHelper.NewGuid(), viewpointCatalog, name);
    }

    public IViewpointGroup CreateViewpointCatalogNode(IViewpointGroup parentNode, string name)
    {
        return CreateViewpointCatalogNode(CombGuidHelper.NewGuid(), parentNode, name);
    }

    public IViewpointGroup CreateViewpointCatalogNode(Guid id, IViewpointCatalog viewpointCatalog, string name)
    {
        // A node created under a catalog gets no parent node, and one created under a parent gets
        // no catalog. Both paths end in the four-argument overload.
        return CreateViewpointCatalogNode(id, viewpointCatalog, null, name);
    }

    public IViewpointGroup CreateViewpointCatalogNode(Guid id, IViewpointGroup parentNode, string name)
    {
        return CreateViewpointCatalogNode(id, null, parentNode, name);
    }

    public IViewpoint CreateViewpoint(Guid id, IViewpointGroup node, string name)
    {
        // Returns null instead of throwing when no group is given.
        if (node == null)
            return null;
        var dictionary = new Dictionary<string, object>
        {
            { "Id", id },
            { "OwnerNode", node.Data }
        };
        IViewpointData data = _objectManager.Create<ViewpointData>(CoreObjectStorageType.Persistent, dictionary);
        IViewpoint viewpoint = ModelObjectsFactory.CreateViewpoint(data);
        viewpoint.Name = name;
        // New viewpoints get all serial numbers set and are then registered as auto-modified with
        // force set.
        viewpoint.SetSerialNumbers(SerialNumberFlags.All);
        _propertiesModelRegistry.RegisterAutoModifiedObject(viewpoint, true);
        return viewpoint;
    }

    public IViewpoint CreateViewpoint(IViewpointGroup node, string name)
    {
        return CreateViewpoint(CombGuidHelper.NewGuid(), node, name);
    }

    public IViewpointCatalog GetViewpointCatalog(Guid id)
    {
        // Id lookups limit the base search to one runtime class and cast what it returns.
        return (IViewpointCatalog)GetAbleToHaveIdObject(id, new IRunTimeClass[] { ViewpointCatalogData.RunTimeClass() });
    }

    public IViewpointCatalog GetViewpointCatalog(IViewpointCatalogData data)
    {
        return ModelObjectsFactory.CreateViewpointCatalog(data);
    }

    public IViewpointGroup GetViewpointCatalogNode(Guid id)
    {
        return (IViewpointGroup)GetAbleToHaveIdObject(id, new IRunTimeClass[] { ViewpointGroupData.RunTimeClass() });
    }

    public IViewpointGroup GetViewpointCatalogNode(IViewpointGroupData data)
    {
        return ModelObjectsFactory.CreateViewpointCatalogNode(data);
    }

    public IViewpoint GetViewpoint(Guid id)
    {
        return (IViewpoint)GetAbleToHaveIdObject(id, new IRunTimeClass[] { ViewpointData.RunTimeClass() });
    }

    public IViewpoint GetViewpoint(IViewpointData data)
    {
        return ModelObjectsFactory.CreateViewpoint(data);
    }

    public IViewpointGroup CreateViewpointCatalogNode(Guid id, IViewpointCatalog viewpointCatalog, IViewpointGroup parentNode, string name)
    {
        // The overloads above supply either a catalog or a parent, and whichever is missing is
        // stored as null. With a catalog, the group is both in that catalog and its root node;
        // with only a parent, it is neither.
        var dictionary = new Dictionary<string, object>
        {
            { "Id", id },
            { "Name", name },
            { "Catalog", viewpointCatalog?.Data },
            // A top-level group is also its catalog's root node (the catalog's ViewpointGroups).
            { "WhereRootNode", viewpointCatalog?.Data },
            { "ParentNode", parentNode?.Data }
        };
        IViewpointGroupData data = _objectManager.Create<ViewpointGroupData>(CoreObjectStorageType.Persistent, dictionary);
        IViewpointGroup imdl = ModelObjectsFactory.CreateViewpointCatalogNode(data);
        // The wrapper is initialised with the name after the record has been created.
        imdl.Init(name);
        return imdl;
    }

    #endregion
}
