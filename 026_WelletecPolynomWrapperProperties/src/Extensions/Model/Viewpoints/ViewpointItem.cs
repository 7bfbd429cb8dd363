/*
 * Model wrapper over the data record of a viewpoint item, linking an element to a viewpoint. Each
 * read of a reference property asks a registry factory to wrap the stored data, and each write
 * stores only the underlying data of the value. Change notices for data members are passed on
 * under the wrapper's property names.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

public class ViewpointItem : ModelObject, IViewpointItem
{
	private readonly IPropertiesModelRegistry _registry;

	public ViewpointItem(IViewpointItemData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
	{
		_registry = registry;
	}

	public new IViewpointItemData Data => (IViewpointItemData)base.Data;

	public IElement Element
	{
		get
		{
			// The factory is called on every read with whatever Data.Elements currently holds.
			return _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateElement(Data.Elements);
		}

		set
		{
			// Assigning null clears the stored reference.
			Data.Elements = value?.Data;
		}
	}

    public IViewpoint Viewpoint
	{
		get
		{
			return _registry.ViewpointPackageRegistry.ModelObjectsFactory.CreateViewpoint(Data.Viewpoint);
		}

		set
		{
			Data.Viewpoint = value?.Data;
		}
	}

	protected override void ProcessMemberChangedEvent(string memberName)
	{
		base.ProcessMemberChangedEvent(memberName);
		switch (memberName)
		{
			// The data member is named Elements but the wrapper property is Element, so notices
			// for it are raised under the wrapper's name.
			case "Elements":
				OnPropertyChanged("Element");
				break;
			case "Viewpoint":
				OnPropertyChanged("Viewpoint");
				break;
		}
	}
}
