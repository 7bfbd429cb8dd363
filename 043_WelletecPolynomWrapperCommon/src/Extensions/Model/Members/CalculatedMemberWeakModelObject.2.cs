/*
 * A calculated member for model objects that holds the value only through a weak reference plus
 * the object's identifier. If the object is collected, it is fetched again from the model registry
 * rather than recomputed.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public class CalculatedMemberWeakModelObject<T> : CalculatedMemberBase<T>
		where T : class, IModelObject
	{
		private readonly IModelRegistry _registry;
		private WeakReference<T> _value;
		private CoreObjectIdentifier _identifier;

		public CalculatedMemberWeakModelObject(IPublisher owner, ISubscriptionsManager subscriptionsManager,
			string propertyName, Func<IList<IPublisher>> getPublishersFunc, Func<T> getValueFunc,
			Func<T, bool> setValueFunc, IModelRegistry registry) : base(owner, subscriptionsManager, propertyName,
			getPublishersFunc, getValueFunc, setValueFunc)
		{
			_registry = registry;
		}

		public CalculatedMemberWeakModelObject(IPublisher owner, ISubscriptionsManager subscriptionsManager,
			string propertyName, Func<IPublisher> getPublisherFunc, Func<T> getValueFunc, Func<T, bool> setValueFunc,
			IModelRegistry registry) : base(owner, subscriptionsManager, propertyName, getPublisherFunc, getValueFunc,
			setValueFunc)
		{
			_registry = registry;
		}

		protected override T InnerValue
		{
			get
			{
				_value ??= new(default(T));
				if (!_value.TryGetTarget(out var value))
				{
					// After the target is collected, the stored identifier is resolved through the
					// registry and the weak reference is pointed at the result.
					value = (T)_registry.GetObject(_identifier);
					_value.SetTarget(value);
				}

				return value;
			}
			set
			{
				_value ??= new(default(T));
				_value.SetTarget(value);
				// The identifier is kept beside the weak target so the object can be looked up
				// later; a null value stores the default identifier.
				_identifier = value?.Identifier ?? default;
			}
		}
	}
}
