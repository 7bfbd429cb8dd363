/*
 * Exposes a model collection whose contents come from a caller-supplied function and are
 * recomputed lazily after a dependency publisher signals a change. The first read of Collection
 * creates one DerivedModelCollection, which is reused from then on. Each stale read reassigns its
 * items, marks it calculated and registers the handler again with the current publishers. The
 * handler's callback only clears the flag and emits NeedCalculatePropertyEvent to the owner and
 * the collection, so the actual work waits for the next read.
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
		private readonly ISubscriptionsManager _subscriptionsManager;
		private readonly string _propertyName;
		private readonly Func<IList<IPublisher>> _getPublishersFunc;
		private readonly Func<IPublisher> _getPublisherFunc;
		private readonly Func<IEnumerable<T>> _getItemsFunc;
		private readonly Func<IEnumerable<T>, IEnumerable<T>> _getItemsWithOldItemsFunc;
		private ModelCollection<T> _collection;
		private bool _isCollectionCalculated;
		private MemberEventHandler _handlerCollection;

		public CalculatedCollectionMember(IPublisher owner, ISubscriptionsManager subscriptionsManager, string propertyName,
			Func<IList<IPublisher>> getPublishersFunc, Func<IEnumerable<T>> getItemsFunc)
		{
			_owner = owner;
			_subscriptionsManager = subscriptionsManager;
			_propertyName = propertyName;
			_getPublishersFunc = getPublishersFunc;
			_getItemsFunc = getItemsFunc;
		}

		public CalculatedCollectionMember(IPublisher owner, ISubscriptionsManager subscriptionsManager, string propertyName,
			Func<IPublisher> getPublisherFunc, Func<IEnumerable<T>> getItemsFunc)
		{
			_owner = owner;
			_subscriptionsManager = subscriptionsManager;
			_propertyName = propertyName;
			_getPublisherFunc = getPublisherFunc;
			_getItemsFunc = getItemsFunc;
		}

		/// <summary>
		/// Items come from a function that receives the current collection, so it can build on the
		/// previous contents.
		/// </summary>
		public CalculatedCollectionMember(IPublisher owner, ISubscriptionsManager subscriptionsManager, string propertyName,
			Func<IList<IPublisher>> getPublisherFunc, Func<IEnumerable<T>, IEnumerable<T>> getItemsFunc)
		{
			_owner = owner;
			_subscriptionsManager = subscriptionsManager;
			_propertyName = propertyName;
			_getPublishersFunc = getPublisherFunc;
			_getItemsWithOldItemsFunc = getItemsFunc;
		}

		public IModelCollection<T> Collection
		{
			get
			{
				if (_collection == null)
				{
					_collection = new DerivedModelCollection<T>(_subscriptionsManager, _owner, _propertyName)
					{
						Member = this
					};
					_isCollectionCalculated = false;
				}

				if (_isCollectionCalculated)
				{
					return _collection;
				}

				if (_getItemsFunc != null)
				{
					_collection.Assign(_getItemsFunc());
				}
				else
				{
					// The collection itself is passed in as the old items before Assign replaces
					// them.
					_collection.Assign(_getItemsWithOldItemsFunc(_collection));
				}

				_isCollectionCalculated = true;

				// Publishers are fetched again after every recalculation, so the dependency set
				// may differ between computations. When neither publisher function is set, no
				// subscription is made.
				var publishers = GetPublishers();
				if (publishers != null)
				{
					HandlerCollection.SetPublishers(publishers, SubscriptionMode.In);
				}

				return _collection;
			}
		}

		private IList<IPublisher> GetPublishers()
		{
			if (_getPublishersFunc != null)
			{
				return _getPublishersFunc();
			}

			if (_getPublisherFunc != null)
			{
				return new[] { _getPublisherFunc() };
			}

			return null;
		}

		private MemberEventHandler HandlerCollection =>
			_handlerCollection ??= new(_subscriptionsManager, new(SubscriptionPriority.Medium), ResetCollectionCalculated);

		private void ResetCollectionCalculated()
		{
			_isCollectionCalculated = false;
			OnNeedCalculateProperty(_propertyName);
		}

		private void OnNeedCalculateProperty(string propertyName)
		{
			NeedCalculatePropertyEvent @event = new(propertyName);
			_subscriptionsManager?.EmitEvent(_owner, @event);
			// The owner gets the event whenever a manager is set, but the collection gets it only
			// once it exists.
			if (_collection != null)
			{
				_subscriptionsManager?.EmitEvent(_collection, @event);
			}
		}
	}
}
