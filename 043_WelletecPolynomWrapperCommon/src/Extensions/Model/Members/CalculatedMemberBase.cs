/*
 * Computes a property value on first read, caches it in InnerValue, whose storage each subclass
 * chooses, and then subscribes to the publishers the value depends on. When those publishers
 * change, a MemberEventHandler calls ResetCalculated, which clears the cache and emits
 * NeedCalculatePropertyEvent on the owner. Writes go through the optional setter function and are
 * cached only when it reports success. Update recomputes eagerly and raises PropertyChangedEvent
 * only if the value changed.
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
		private readonly ISubscriptionsManager? _subscriptionsManager;
		private readonly string _propertyName;
		/// <summary>
		/// Protected so that weak-reference subclasses can recompute a collected value without
		/// going through Value.
		/// </summary>
		protected readonly Func<T?> GetValueFunc;
		private readonly Func<T?, bool>? _setValueAction;
		private readonly Func<IList<IPublisher?>?>? _getPublishersFunc;
		private readonly Func<IPublisher?>? _getPublisherFunc;
		private bool _isValueCalculated;
		private MemberEventHandler? _handler;

		protected CalculatedMemberBase(IPublisher owner, ISubscriptionsManager? subscriptionsManager, 
			string propertyName, Func<IList<IPublisher?>?>? getPublishersFunc, Func<T?> getValueFunc, Func<T?, bool>? setValueFunc) 
			: this(owner, subscriptionsManager, propertyName, getValueFunc, setValueFunc)
		{
			_getPublishersFunc = getPublishersFunc;
		}

		protected CalculatedMemberBase(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName, 
			Func<IPublisher?>? getPublisherFunc, Func<T?> getValueFunc, Func<T?, bool>? setValueFunc) 
			: this(owner, subscriptionsManager, propertyName, getValueFunc, setValueFunc)
		{
			_getPublisherFunc = getPublisherFunc;
		}

		private CalculatedMemberBase(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName, Func<T?> getValueFunc, Func<T?, bool>? setValueAction)
		{
			_owner = owner;
			_subscriptionsManager = subscriptionsManager;
			_propertyName = propertyName;
			GetValueFunc = getValueFunc;
			_setValueAction = setValueAction;
		}

		protected abstract T? InnerValue { get; set; }

		public T? Value
		{
			get
			{
				if (!_isValueCalculated)
				{
					// The value is stored before the flag is set, and publishers are read
					// afterwards, so the subscription matches the freshly computed value.
					var value = GetValueFunc();
					InnerValue = value;
					_isValueCalculated = true;
					SubscribeValue();
				}

				// Returned through InnerValue rather than the local variable, so weak subclasses
				// may hand back a re-fetched object.
				return InnerValue;
			}
			set
			{
				// Without a setter function, writes are ignored: the cache does not change and no
				// event is raised.
				if (_setValueAction is null)
				{
					return;
				}

				// A false result means the write was refused, and the cached value and
				// subscriptions stay as they were.
				var isWritten = _setValueAction(value);
				if (isWritten)
				{
					SetValueDirect(value);
				}
			}
		}

		public void SubscribeValue()
		{
			Handler.SetPublishers(GetPublishers());
		}

		/// <summary>
		/// Caches the value and raises PropertyChangedEvent unconditionally, even when it equals
		/// the old value, then re-subscribes.
		/// </summary>
		public  void SetValueDirect(T? newValue)
		{
			InnerValue = newValue;
			_isValueCalculated = true;
			OnPropertyChanged();
			SubscribeValue();
		}

		private IList<IPublisher?>? GetPublishers()
		{
			if (_getPublishersFunc != null)
			{
				return _getPublishersFunc();
			}

			if (_getPublisherFunc != null && _getPublisherFunc() is { } publisher)
			{
				return new[] { publisher };
			}

			// A single publisher that resolves to null yields an empty list rather than a list
			// holding null.
			return new IPublisher?[]{};
		}

		private MemberEventHandler Handler => _handler ??= 
			new MemberEventHandler(_subscriptionsManager, new SubscriptionInfo(), ResetCalculated);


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
			// Example: cached 5 and recomputed 5 gives no event; cached 5 and recomputed 6 raises
			// PropertyChangedEvent. Before the first read nothing happens at all.
			if (_isValueCalculated)
			{
				var oldValue = Value;
				_isValueCalculated = false;
				var value = Value;
				// object.Equals treats two nulls as equal and otherwise defers to the old value's
				// Equals.
				if (!Equals(oldValue, value))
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
