using System;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's forms of the viewpoint catalogs' create calls: viewpoint groups are the wrappers'
    /// catalog nodes and a viewpoint takes its protection as the wrapper's byte.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IViewpointCatalog apiObject)
        {
            public IViewpointGroup CreateViewpointGroup(string name, int? iconCode, Guid? id, ObjectStorageType storageType) =>
                NewViewpointGroup(apiObject, name, iconCode, id);
        }

        extension(IViewpointGroup apiObject)
        {
            public IViewpointGroup CreateViewpointGroup(string name, int? iconCode, Guid? id, ObjectStorageType storageType) =>
                NewViewpointGroup(apiObject, name, iconCode, id);

            public IViewpoint CreateViewpoint(string name, Guid? id, ObjectStorageType storageType, Protection protection) =>
                id.HasValue ? apiObject.CallWrapper<IViewpoint>("CreateViewpoint", id.Value, name, (byte)protection)
                    : apiObject.CallWrapper<IViewpoint>("CreateViewpoint", name, (byte)protection);
        }

        // The wrappers link an element and a viewpoint from the viewpoint's side.
        extension(IElement apiObject)
        {
            public void LinkViewpoint(IViewpoint viewpoint) =>
                viewpoint.CallWrapper<object>("LinkViewpointToClassificationItem", apiObject);

            public void UnlinkViewpoint(IViewpoint viewpoint) =>
                viewpoint.CallWrapper<bool>("UnlinkViewpointFromClassificationItem", apiObject);

            public void LinkViewpoints(System.Collections.Generic.IEnumerable<IViewpoint> viewpoints)
            {
                foreach (var viewpoint in viewpoints)
                    apiObject.LinkViewpoint(viewpoint);
            }
        }

        extension(IViewpoint apiObject)
        {
            public void LinkElement(IElement element) =>
                apiObject.CallWrapper<object>("LinkViewpointToClassificationItem", element);

            public void UnlinkElement(IElement element) =>
                apiObject.CallWrapper<bool>("UnlinkViewpointFromClassificationItem", element);
        }

        private static IViewpointGroup NewViewpointGroup(object owner, string name, int? iconCode, Guid? id)
        {
            var group = id.HasValue ? owner.CallWrapper<IViewpointGroup>("CreateViewpointCatalogNode", id.Value, name)
                : owner.CallWrapper<IViewpointGroup>("CreateViewpointCatalogNode", name);
            if (iconCode.HasValue)
                group.SetWrapperValue("IconCode", iconCode.Value);
            return group;
        }
    }
}
