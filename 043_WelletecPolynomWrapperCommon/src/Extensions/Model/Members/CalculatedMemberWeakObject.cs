/*
 * Holds the calculated value only through a weak reference. Once the target is collected, reading
 * InnerValue calls the value function again and stores the result, without setting the calculated
 * flag or re-subscribing. The setter function passed to the base is always null, so writes to
 * Value are ignored and only SetValueDirect stores a value.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public class CalculatedMemberWeakObject<T> : CalculatedMemberBase<T> where T : class
	{
		private WeakReference<T?>? _value;

		public CalculatedMemberWeakObject(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName, 
			Func<T?> getValueFunc, Func<IList<IPublisher?>?>? getPublishersFunc) :
			base(owner, subscriptionsManager, propertyName, getPublishersFunc, getValueFunc, null)
		{
		}

		public CalculatedMemberWeakObject(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName, 
			Func<T?> getValueFunc, Func<IPublisher?> getPublisherFunc) :
			base(owner, subscriptionsManager, propertyName, getPublisherFunc, getValueFunc, null)
		{
		}

		protected override T? InnerValue
		{
			get
			{
				EnsureWeakReference();
				if (!_value!.TryGetTarget(out var value))
				{
					value = GetValueFunc();
					_value.SetTarget(value);
				}

				return value;
			}
			set
			{
				EnsureWeakReference();
				_value!.SetTarget(value);
			}
		}

		private void EnsureWeakReference()
		{
			if (_value is null)
			{
#pragma warning disable CS8625
				_value = new WeakReference<T?>(default);
#pragma warning restore CS8625
			}
		}
	}
}
