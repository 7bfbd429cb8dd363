/*
 * Gives an owner that holds a single property ways to assign, delete or default that property's
 * value. Each operation works on a direct property that the ownership package's factory builds
 * from the owner and its property definition.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
	public class SinglePropertyValueOwnerBehavior : CustomPropertyValueOwnerBehavior,
		ISinglePropertyValueOwnerBehavior
	{
		private readonly ISinglePropertyValueOwner _propertyValueOwner;
		private readonly IPropertiesModelRegistry _registry;

		public SinglePropertyValueOwnerBehavior(ISinglePropertyValueOwner propertyValueOwner,
			IPropertiesModelRegistry registry)
			: base(propertyValueOwner, registry)
		{
			_propertyValueOwner = propertyValueOwner;
			_registry = registry;
		}

		/// <summary>
		/// A new direct property is built on every call with OwnerPropertyOptions.DefaultNoEvents,
		/// and nothing is cached, so each call below works on a fresh wrapper.
		/// </summary>
		public IProperty GetSingleProperty()
		{
			return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateDirectProperty(_propertyValueOwner,
				_propertyValueOwner.GetPropertyDefinition(), OwnerPropertyOptions.DefaultNoEvents);
		}

		public void AssignPropertyValue(IPropertyValueCommon proxy)
		{
			// Null is passed as the second Assign argument, and the value is stored with
			// persistent storage.
			GetSingleProperty().Assign(proxy, null, CoreObjectStorageType.Persistent);
		}

		public void DeletePropertyValue()
		{
			GetSingleProperty().DeleteValue();
		}

		/// <summary>
		/// Assigns a fresh default proxy from the definition without checking for an existing value
		/// first.
		/// </summary>
		public void EnsurePropertyValue()
		{
			GetSingleProperty()
				.Assign(_propertyValueOwner.GetPropertyDefinition().CreateDefaultPropertyValueProxy(), null,
					CoreObjectStorageType.Persistent);
		}
	}
}
