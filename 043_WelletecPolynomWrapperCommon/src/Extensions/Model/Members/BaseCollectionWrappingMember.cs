/*
 * Maintains a derived model collection by mapping each item of a source sequence through the
 * abstract GetModelItem. The source is either the DataCollection publisher itself, read as
 * IEnumerable<TSource>, or the result of a source function. Events from the data collection, or
 * from the publishers supplied at construction, first pass an optional filter. An event that
 * passes marks the collection stale and emits a NeedCalculatePropertyEvent on it. The rebuild
 * itself waits until Collection is next read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public abstract class BaseCollectionWrappingMember<TSource, TResult> : IBaseCollectionWrappingMember<TResult>
	{
		private readonly object _owner;
		private readonly string _propertyName;
		private readonly Func<IEnumerable<TSource>>? _sourceFunc;
		/// <summary>
		/// True only when a publishers function was passed; in that mode the cached collection is
		/// reused until a subscribed publisher raises an event.
		/// </summary>
		private readonly bool _sourceIsObservable;
		private readonly Func<Event, bool>? _eventFilter;
		private DerivedModelCollection<TResult>? _collection;
		private bool _isCalculated;
		private readonly IPublisher? _dataCollection;

		/// <summary>
		/// Without a source function, the data collection is both the source and the event source,
		/// and reads of Collection are served from the cache once it has been calculated.
		/// </summary>
		protected BaseCollectionWrappingMember(IPublisher? dataCollection,
			ISubscriptionsManager? subscriptionsManager,
			object? owner, string propertyName)
		{
			_owner = owner;
			_propertyName = propertyName;
			SubscriptionsManager = subscriptionsManager;
			DataCollection = dataCollection;
			EventProcessing = new EventProcessing(EventProcessingHandler);
		}

		protected BaseCollectionWrappingMember(Func<IEnumerable<TSource>>? sourceFunc,
			IPublisher? dataCollection,
			ISubscriptionsManager? subscriptionsManager,
			object? owner,
			string propertyName,
			Func<IList<IPublisher>?>? publishersFunc = null,
			Func<Event, bool>? eventFilter = null)
		{
			_sourceFunc = sourceFunc;
			_sourceIsObservable = publishersFunc != null;
			_eventFilter = eventFilter;
			_owner = owner;
			_propertyName = propertyName;
			SubscriptionsManager = subscriptionsManager;
			DataCollection = dataCollection;
			EventProcessing = new EventProcessing(EventProcessingHandler);

			if (!_sourceIsObservable)
			{
				return;
			}

			// The publishers function is called only once, here, so publishers it would return
			// later are never subscribed; a null list subscribes nothing.
			var publishers = publishersFunc!();
			if (publishers is not null)
			{
				foreach (var publisher in publishers)
				{
					this.SubscribeTo(publisher, new SubscriptionInfo(SubscriptionPriority.High));
				}
			}
		}

		protected IPublisher? DataCollection
		{
			get => _dataCollection;
			private init
			{
				_dataCollection = value;
				if (_dataCollection is not null)
				{
					this.SubscribeTo(_dataCollection, new SubscriptionInfo(SubscriptionPriority.High));
				}
			}
		}

		protected abstract TResult? GetModelItem(TSource dataItem);

		public IDerivedModelCollection<TResult>? Collection
		{
			get
			{
				// Example: with sourceFunc set and no publishersFunc, this test fails on every
				// read, so each access rebuilds from a fresh call to the function. The other two
				// modes rebuild only after an event has cleared _isCalculated.
				if (_isCalculated && (_sourceIsObservable || _sourceFunc is null))
				{
					if (_collection is not null)
					{
						return _collection;
					}
				}

				RecalculateCollection();
				_isCalculated = true;
				return _collection;
			}
		}

		public void Update()
		{
			// Does nothing before the first read or after an event has already marked the
			// collection stale, because the next read rebuilds anyway; otherwise reading
			// Collection forces an immediate rebuild.
			if (!_isCalculated)
			{
				return;
			}
			_isCalculated = false;
			_ = Collection;
		}

		private void RecalculateCollection()
		{
			// The hook runs before the source is read, even when the source later turns out to be
			// null.
			RecalculateCollectionOverride();

			// The collection instance is created once, and later rebuilds assign into it, so
			// references already handed out see the new contents.
			var collection = _collection ??= new DerivedModelCollection<TResult>(SubscriptionsManager, _owner, _propertyName) { Member = this };

			var source = _sourceFunc is null ? (IEnumerable<TSource>?)DataCollection : _sourceFunc();
			// A null source leaves the previous contents untouched.
			if (source is null)
			{
				return;
			}

			// Materialising once gives a single snapshot, so the count used to size the list and
			// the mapped items come from the same enumeration.
			var sourceAsList = source.ToList();

			using var copyOfValueCollection = new ManagedList<TResult>(sourceAsList.Count);

			// Items for which GetModelItem returns null are kept as null entries.
			copyOfValueCollection.AddRange(sourceAsList.Select(GetModelItem));

			if (_owner is IAbleToDie { IsAlive: false })
			{
				//Это коллекция детей — не перезаписываем на создание — из-за вымирающего родителя создание будет очень долгим и не полным.
				return;
			}

			// The pull-only mode, which rebuilds on every read, uses AssignSilent; the observable
			// and data-collection modes use Assign.
			if (_sourceFunc is not null && !_sourceIsObservable)
			{
				collection.AssignSilent(copyOfValueCollection);
			}
			else
			{
				collection.Assign(copyOfValueCollection);
			}
		}

		protected virtual void RecalculateCollectionOverride()
		{
		}

		public ISubscriptionsManager? SubscriptionsManager { get; }

		private void EventProcessingHandler(IPublisher? publisher, ISubscriber? subscriber, SubscriptionInfo info, Event? @event)
		{
			// With no filter every event counts; an event the filter rejects leaves the cache as
			// it is.
			if (_eventFilter is not null && !_eventFilter(@event))
			{
				return;
			}

			EventProcessingHandlerOverride();
		}

		private void EventProcessingHandlerOverride()
		{
			// Only marks the collection stale, and nothing is emitted if the collection was never
			// built.
			_isCalculated = false;
			_collection?.EmitEvent(new NeedCalculatePropertyEvent(_propertyName));
		}

		public IReadOnlyCollection<IPublisher>? Publishers { get; set; }

		public EventProcessing EventProcessing { get; }
	}
}
