/*
 * Keeps a lazily built model collection that mirrors a source publisher's items, each mapped
 * through the derived class's GetModelItem. The constructor subscribes this member to the source.
 * An event from the source only marks the cached collection stale and asks the collection's
 * listeners to recompute. The rebuild itself waits for the next read of Collection, which runs the
 * RecalculateCollectionOverride hook, snapshots the source, maps every item and assigns the result
 * into the same collection instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	/// <summary>
	/// Базовый класс для <see cref="DataCollectionWrappingMember{TSource,TResult}"/> и <see cref="DataCollectionWrappingWithFilterMember{TSource,TResult}"/>
	/// </summary>
	/// <typeparam name="TSource"></typeparam>
	/// <typeparam name="TResult"></typeparam>
	public abstract class BaseCollectionWrappingMember<TSource, TResult> : IBaseCollectionWrappingMember<TResult>
	{
		private readonly object _owner;
		private readonly string _propertyName;
		private DerivedModelCollection<TResult> _collection;
		private bool _isCalculated;
		private readonly IPublisher _dataCollection;

		protected BaseCollectionWrappingMember(IPublisher dataCollection, ISubscriptionsManager subscriptionsManager,
			object owner, string propertyName)
		{
			_owner = owner;
			_propertyName = propertyName;

			SubscriptionsManager = subscriptionsManager;
			DataCollection = dataCollection;

			EventProcessing = EventProcessingHandler;
		}

		protected IPublisher DataCollection
		{
			get => _dataCollection;
			// The subscription is made only for a non-null publisher, so with a null source the
			// Collection stays empty and no event ever marks it stale.
			private init
			{
				_dataCollection = value;
				if (_dataCollection != null)
				{
					this.SubscribeTo(_dataCollection, new SubscriptionInfo(SubscriptionPriority.High),
						SubscriptionMode.In);
				}
			}
		}

		public IDerivedModelCollection<TResult> Collection
		{
			get
			{
				// If collection is already calculated, return it.
				if (_isCalculated && _collection is { } value)
				{
					return value;
				}

				// Otherwise, calculate the collection.
				RecalculateCollection();

				_isCalculated = true;
				return _collection;
			}
		}

		public void Update()
		{
			// Update does nothing until Collection has been read once; after that it clears the
			// flag and reads Collection so the rebuild happens at once.
			if (!_isCalculated)
			{
				return;
			}

			_isCalculated = false;
			_ = Collection;
		}

		private void RecalculateCollection()
		{
			RecalculateCollectionOverride();

			// The collection is created once and refilled in place on every rebuild, so anyone
			// holding the reference sees later contents.
			_collection ??= new DerivedModelCollection<TResult>(SubscriptionsManager, _owner, _propertyName)
			{
				Member = this
			};

			// A null source yields an empty list, and ToList takes a snapshot before mapping. A
			// source that is not an IEnumerable<TSource> makes the cast throw.
			var items = ((IEnumerable<TSource>)DataCollection)?.ToList() ?? new List<TSource>();
			using var collection = new ManagedList<TResult>(items.Count, true);
			collection.AddRange(items.Select(GetModelItem));
			_collection.Assign(collection);
		}

		protected abstract TResult GetModelItem(TSource dataItem);

		protected virtual void RecalculateCollectionOverride()
		{
		}

		public ISubscriptionsManager SubscriptionsManager { get; }

		private void EventProcessingHandler(IPublisher publisher, ISubscriber subscriber,
			SubscriptionInfo info, Event @event)
		{
			EventProcessingHandlerOverride();
		}

		private void EventProcessingHandlerOverride()
		{
			// Events do not rebuild the collection here; it is only flagged, and
			// NeedCalculatePropertyEvent is sent only if the collection has already been created.
			_isCalculated = false;
			_collection?.EmitEvent(new NeedCalculatePropertyEvent(_propertyName));
		}

		public IReadOnlyCollection<IPublisher> Publishers { get; set; }
		public EventProcessing EventProcessing { get; }
	}
}
