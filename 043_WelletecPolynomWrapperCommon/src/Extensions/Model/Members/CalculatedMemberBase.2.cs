/*
 * Holds one lazily computed property value for an owner publisher and keeps it in step with the
 * publishers it depends on. Reading Value computes it through GetValueFunc on first use or after
 * invalidation, stores it in the subclass's InnerValue and subscribes again to the current
 * publishers. A change signal from those publishers clears the flag and sends
 * NeedCalculatePropertyEvent to the owner. Writes go through an optional accept function; when
 * accepted, the value is stored and PropertyChangedEvent is raised.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public abstract class CalculatedMemberBase<T> : ICalculatedMember<T>
	{
		private readonly IPublisher _owner;
		private readonly ISubscriptionsManager _subscriptionsManager;
		private readonly string _propertyName;
		protected readonly Func<T> GetValueFunc;
		private readonly Func<T, bool> _setValueAction;
		private readonly Func<IList<IPublisher>> _getPublishersFunc;
		private readonly Func<IPublisher> _getPublisherFunc;
		private bool _isValueCalculated;
		private MemberEventHandler _handler;

		protected CalculatedMemberBase(IPublisher owner, ISubscriptionsManager subscriptionsManager, string propertyName,
			Func<IList<IPublisher>> getPublishersFunc, Func<T> getValueFunc, Func<T, bool> setValueFunc) : this(
			owner, subscriptionsManager, propertyName, getValueFunc, setValueFunc)
		{
			_getPublishersFunc = getPublishersFunc;
		}

		protected CalculatedMemberBase(IPublisher owner, ISubscriptionsManager subscriptionsManager, string propertyName,
			Func<IPublisher> getPublisherFunc, Func<T> getValueFunc, Func<T, bool> setValueFunc) : this(owner,
			subscriptionsManager, propertyName, getValueFunc, setValueFunc)
		{
			_getPublisherFunc = getPublisherFunc;
		}

		private CalculatedMemberBase(IPublisher owner, ISubscriptionsManager subscriptionsManager, string propertyName,
			Func<T> getValueFunc, Func<T, bool> setValueAction)
		{
			_owner = owner;
			_subscriptionsManager = subscriptionsManager;
			_propertyName = propertyName;
			GetValueFunc = getValueFunc;
			_setValueAction = setValueAction;
		}

		protected abstract T InnerValue { get; set; }

		public T Value
		{
			get
			{
				if (!_isValueCalculated)
				{
					var value = GetValueFunc();
					InnerValue = value;
					_isValueCalculated = true;
					// Subscription follows the computation, so the publishers are fetched anew
					// each time the value is recalculated.
					SubscribeValue();
				}

				return InnerValue;
			}
			set
			{
				// Without a set function the member is read-only, and writes are ignored.
				if (_setValueAction == null)
				{
					return;
				}

				// The set function decides whether to accept the value; false leaves the cached
				// value and the flag unchanged.
				if (_setValueAction(value))
				{
					SetValueDirect(value);
				}
			}
		}

		public void SubscribeValue()
		{
			Handler.SetPublishers(GetPublishers(), SubscriptionMode.In);
		}

		public void SetValueDirect(T newValue)
		{
			InnerValue = newValue;
			_isValueCalculated = true;
			OnPropertyChanged();
			SubscribeValue();
		}

		private IList<IPublisher> GetPublishers()
		{
			if (_getPublishersFunc != null)
			{
				return _getPublishersFunc();
			}

			// The single-publisher function is called twice, once for the null check and once to
			// build the array. A null result gives no publishers.
			if (_getPublisherFunc != null && _getPublisherFunc() != null)
			{
				return new[] { _getPublisherFunc() };
			}

			// When no publisher function is set, an empty array is passed on, not null.
			return Array.Empty<IPublisher>();
		}

		private MemberEventHandler Handler =>
			_handler ??= new(_subscriptionsManager, new(SubscriptionPriority.Medium), ResetCalculated);

		private void ResetCalculated()
		{
			_isValueCalculated = false;

			OnNeedCalculateProperty(_propertyName);
		}

		public void OnPropertyChanged()
		{
			OnPropertyChanged(_propertyName);
		}

		public void Update()
		{
			// Update does nothing if the value was never computed. Otherwise it reads the cached
			// value, forces a recomputation and raises PropertyChangedEvent only when
			// object.Equals finds a difference. For example, 5 then 5 raises nothing, while 5 then
			// 6 raises the event.
			if (_isValueCalculated)
			{
				var oldValue = Value;
				_isValueCalculated = false;
				var newValue = Value;
				if (!Equals(oldValue, newValue))
				{
					OnPropertyChanged();
				}
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			_subscriptionsManager?.EmitEvent(_owner, new PropertyChangedEvent(propertyName));
		}

		private void OnNeedCalculateProperty(string propertyName)
		{
			_subscriptionsManager?.EmitEvent(_owner, new NeedCalculatePropertyEvent(propertyName));
		}
	}
}
