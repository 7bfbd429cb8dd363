/*
 * A read-only calculated member that holds its value through a weak reference; because the set
 * function passed to the base is null, writes to Value are ignored.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public class CalculatedMemberWeakObject<T> : CalculatedMemberBase<T>
		where T : class
	{
		private WeakReference<T> _value;

		public CalculatedMemberWeakObject(IPublisher owner, ISubscriptionsManager subscriptionsManager,
			string propertyName, Func<T> getValueFunc, Func<IList<IPublisher>> getPublishersFunc) : base(
			owner, subscriptionsManager, propertyName, getPublishersFunc, getValueFunc, null)
		{
		}

		public CalculatedMemberWeakObject(IPublisher owner, ISubscriptionsManager subscriptionsManager,
			string propertyName, Func<T> getValueFunc, Func<IPublisher> getPublisherFunc)
			: base(owner, subscriptionsManager, propertyName, getPublisherFunc, getValueFunc, null)
		{
		}

		protected override T InnerValue
		{
			get
			{
				EnsureWeakReference();
				if (!_value.TryGetTarget(out var value))
				{
					// If the target was collected, the value is recomputed directly with
					// GetValueFunc, without touching the base class's calculated flag or its
					// subscriptions.
					value = GetValueFunc();
					_value.SetTarget(value);
				}

				return value;
			}
			set
			{
				EnsureWeakReference();
				_value.SetTarget(value);
			}
		}

		private void EnsureWeakReference()
		{
			// The weak reference starts with a null target and is created lazily by both
			// accessors.
			_value ??= new(default(T));
		}
	}
}
