/*
 * Lazily builds a derived model collection from an items function and caches it until a watched
 * publisher signals a change. After each rebuild the publisher list is read again and handed to a
 * MemberEventHandler. That handler's callback marks the cache stale and emits a
 * NeedCalculatePropertyEvent on both the owner and the collection. The actual rebuild is deferred
 * to the next read of Collection.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public class CalculatedCollectionMember<T> : ICalculatedCollectionMember<T>
	{
		private readonly IPublisher _owner;
		private readonly ISubscriptionsManager? _subscriptionsManager;
		private readonly string _propertyName;
		private readonly Func<IList<IPublisher?>?>? _getPublishersFunc;
		private readonly Func<IPublisher?>? _getPublisherFunc;
		private readonly Func<IEnumerable<T?>?>? _getItemsFunc;
		/// <summary>
		/// Set only by the third constructor; it receives the current collection so the new
		/// contents can be derived from the old ones.
		/// </summary>
		private readonly Func<IEnumerable<T?>, IEnumerable<T?>>? _getItemsWithOldItemsFunc;
		private ModelCollection<T?>? _collection;
		private bool _isCollectionCalculated;
		private MemberEventHandler? _handlerCollection;

		public CalculatedCollectionMember(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName, Func<IList<IPublisher?>?>? getPublishersFunc, Func<IEnumerable<T?>?>? getItemsFunc)
		{
			_owner = owner;
			_subscriptionsManager = subscriptionsManager;
			_propertyName = propertyName;
			_getPublishersFunc = getPublishersFunc;
			_getItemsFunc = getItemsFunc;
		}

		public CalculatedCollectionMember(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName, Func<IPublisher?>? getPublisherFunc, Func<IEnumerable<T?>?>? getItemsFunc)
		{
			_owner = owner;
			_subscriptionsManager = subscriptionsManager;
			_propertyName = propertyName;
			_getPublisherFunc = getPublisherFunc;
			_getItemsFunc = getItemsFunc;
		}

		public CalculatedCollectionMember(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName, Func<IList<IPublisher?>?>? getPublisherFunc, Func<IEnumerable<T?>, IEnumerable<T?>>? getItemsFunc)
		{
			_owner = owner;
			_subscriptionsManager = subscriptionsManager;
			_propertyName = propertyName;
			_getPublishersFunc = getPublisherFunc;
			_getItemsWithOldItemsFunc = getItemsFunc;
		}

		public IModelCollection<T?>? Collection
		{
			get
			{
				if (_collection is null)
				{
					// Created once; later rebuilds assign into this instance, so references
					// already handed out stay current.
					_collection = new DerivedModelCollection<T?>(_subscriptionsManager, _owner, _propertyName) { Member = this };
					_isCollectionCalculated = false;
				}

				if (_isCollectionCalculated)
				{
					return _collection;
				}

				if (_getItemsFunc is not null)
				{
					_collection.Assign(_getItemsFunc());
				}
				else
				{
					// Passes the collection itself as the old items, before Assign replaces its
					// contents.
					_collection.Assign(_getItemsWithOldItemsFunc!(_collection));
				}
				_isCollectionCalculated = true;
				// Publishers are fetched after each rebuild, so a list that depends on the new
				// items is picked up; a null list leaves the previous subscription in place.
				var publishers = GetPublishers();
				if (publishers is not null)
				{
					HandlerCollection.SetPublishers(publishers);
				}

				return _collection;
			}
		}

		private IList<IPublisher?>? GetPublishers()
		{
			if (_getPublishersFunc is not null)
			{
				return _getPublishersFunc();
			}

			// The single-publisher form yields a one-element array whose element may be null; with
			// neither function set, null is returned and nothing is subscribed.
			return _getPublisherFunc is not null ? new[] { _getPublisherFunc() } : null;
		}

		private MemberEventHandler HandlerCollection => _handlerCollection ??= 
			new MemberEventHandler(_subscriptionsManager, new SubscriptionInfo(), ResetCollectionCalculated);

		/// <summary>
		/// Does not rebuild; it only clears the flag and announces that the property needs
		/// recalculation.
		/// </summary>
		private void ResetCollectionCalculated()
		{
			_isCollectionCalculated = false;
			OnNeedCalculateProperty(_propertyName);
		}

		private void OnNeedCalculateProperty(string propertyName)
		{
			var @event = new NeedCalculatePropertyEvent(propertyName);
			// The same event object goes to the owner and, when it exists, to the collection;
			// without a subscriptions manager nothing is emitted.
			_subscriptionsManager?.EmitEvent(_owner, @event);
			if (_collection is not null)
			{
				_subscriptionsManager?.EmitEvent(_collection, @event);
			}
		}
	}
}
