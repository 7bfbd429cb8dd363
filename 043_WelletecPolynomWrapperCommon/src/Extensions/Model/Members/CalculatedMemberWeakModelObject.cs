/*
 * Keeps the calculated model object only through a weak reference plus its identifier, so this
 * member does not keep the object alive. When the target has been collected, the getter fetches
 * the object again from the model registry by the saved identifier and stores it back into the
 * weak reference.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public class CalculatedMemberWeakModelObject<T> : CalculatedMemberBase<T> where T : class, IModelObject
	{
		private readonly IModelRegistry _registry;
		private WeakReference<T?>? _value;
		private CoreObjectIdentifier _identifier;

		public CalculatedMemberWeakModelObject(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName,
			Func<IList<IPublisher?>?>? getPublishersFunc, 
			Func<T?> getValueFunc, Func<T?, bool>? setValueFunc, IModelRegistry registry) :
			base(owner, subscriptionsManager, propertyName, getPublishersFunc, getValueFunc, setValueFunc)
		{
			_registry = registry;
		}

		public CalculatedMemberWeakModelObject(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName,
			Func<IPublisher?> getPublisherFunc, 
			Func<T?> getValueFunc, Func<T?, bool>? setValueFunc, IModelRegistry registry) :
			base(owner, subscriptionsManager, propertyName, getPublisherFunc, getValueFunc, setValueFunc)
		{
			_registry = registry;
		}

		protected override T? InnerValue
		{
			get
			{
				if (_value is null)
				{
					// ReSharper disable once NullableWarningSuppressionIsUsed
					_value = new WeakReference<T?> (default!);
				}

				if (!_value.TryGetTarget(out var value))
				{
					// The registry result is cast to T, so an object of another type makes this
					// throw.
					value = (T?)_registry.GetObject(_identifier);
					_value.SetTarget(value);
				}

				return value;
			}
			set
			{
				if (_value is null)
				{
					// ReSharper disable once NullableWarningSuppressionIsUsed
					_value = new WeakReference<T?> (default!);
				}
				_value.SetTarget(value);
				// The identifier is captured on every write so that a collected object can be
				// fetched again later; writing null resets the identifier to its default.
				_identifier = value?.Identifier ?? default;
			}
		}
	}
}
