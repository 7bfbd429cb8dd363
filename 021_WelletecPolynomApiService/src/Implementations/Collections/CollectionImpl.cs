/*
 * Exposes an underlying model collection to the API layer: the raw source, which may be a Lazy<T>,
 * is wrapped on first use in a CollectionWrapperImpl that is picked by reflection, and items and
 * ranges are returned as API data through ObjectManager.GetData. Subscription is lazy. Reading
 * Count subscribes to the wrapper, and incoming change events are then turned into
 * CollectionApiEvent objects queued on the ObjectManager. A NeedCalculatePropertyEvent instead
 * schedules recalculation, and Calculate only invalidates the wrapper. Validity and state are
 * taken from the owner, which is looked up by identifier on each call. A per-instance expression
 * cache keyed by XML is created on demand and disposed, together with unsubscribing, in OnRelease.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using System.Collections;
    using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
    using System.Collections.Specialized;
    using System.Linq.Expressions;
    using System.Reflection;
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Enums;
    using Welletec.Polynom.Api.Events;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.CollectionWrappers;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Objects;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Cache;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
    using ObjectState = Welletec.Polynom.Api.Enums.ObjectState;
	internal class CollectionImpl : EntityImpl, ICalculateableImpl, IEquatable<ICalculateableImpl>, IEnumerable<IIdentificable>, ISubscriber, ISubscriptionMember
	{
		/// <summary>
		/// One shared Normal-priority SubscriptionInfo is passed to both the wrapper's Subscribe
		/// and its Unsubscribe, so the two calls use the same info object.
		/// </summary>
		static readonly SubscriptionInfo DefaultCollectionSubscriptionInfo = new SubscriptionInfo(SubscriptionPriority.Normal);
		/// <summary>
		/// Only the owner's identifier is kept, and it is resolved through ObjectManager on each
		/// use; it is ApiObjectIdentifier.Empty when no owner was supplied.
		/// </summary>
		readonly ApiObjectIdentifier _ownerId;
		readonly IModelRegistry _registry;
		/// <summary>
		/// Raw source as given, possibly a Lazy&lt;T&gt;; it is unwrapped only when the wrapper is
		/// built, not when it is stored.
		/// </summary>
		object _collection;
		/// <summary>
		/// Stays null until the first expression lookup or insert, which is why OnRelease checks it
		/// before taking the lock.
		/// </summary>
		ObjectCache<string, Expression> _expressionCache;
		readonly object _expressionslock = new object();
		/// <summary>
		/// Null means the wrapper is not built yet or was discarded by SetCollection; the
		/// Implementation property rebuilds it on demand.
		/// </summary>
		CollectionWrapperImpl? _implementation;

		public CollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl? ownerImpl,
			object collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, Meta.ApiObject, collectionIdentifier)
		{
			_registry = registry;
			_ownerId = ownerImpl?.Identifier ?? ApiObjectIdentifier.Empty;
			// EventProcessing is get-only, so it is bound here once, and subscription callbacks
			// are routed to OnEventProcessing.
			EventProcessing = OnEventProcessing;
			// SetCollection throws ArgumentNullException on a null source, so construction fails
			// for a null collection.
			SetCollection(collection);
		}

		private ObjectCache<string, Expression> ExpressionCache
		{
			get
			{
				// Checked once outside the lock, so callers skip locking after the cache exists;
				// the ??= inside the lock lets only one of two racing threads create it.
				if (_expressionCache == null)
				{
					lock (_expressionslock)
					{
						// The cache is built with a one-minute TimeSpan.
						_expressionCache ??= new ObjectCache<string, Expression>(TimeSpan.FromMinutes(1.0));
					}
				}

				return _expressionCache;
			}
		}

		protected CollectionWrapperImpl Implementation => _implementation ??= EnsureImplementation(_collection);

		public int Count
		{
			get
			{
				// Reading Count subscribes as a side effect; internal code uses InnerCount to read
				// the size without subscribing.
				Subscribe();
				return Implementation.Count;
			}
		}

		internal int InnerCount => Implementation.Count;

		/// <summary>
		/// Resolved on every access and may be null; in that case IsValidObject returns false and
		/// GetState returns ObjectState.None.
		/// </summary>
		private IObjectImpl? OwnerImpl => ObjectManager?.GetObjectImpl<IObjectImpl>(_ownerId);

		/// <summary>
		/// Only marks the wrapper invalid; any recomputation is left to the wrapper.
		/// </summary>
		public virtual void Calculate() => Implementation.Invalidate();

		/// <summary>
		/// Equality and the hash code depend only on Identifier, so two instances with the same
		/// identifier compare equal whatever collection they wrap.
		/// </summary>
		public bool Equals(ICalculateableImpl other)
			=> other is CollectionImpl collection && Identifier.Equals(collection.Identifier);

		public IEnumerator<IIdentificable> GetEnumerator()
			=> Implementation.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
			=> GetEnumerator();

		public ISubscriptionsManager SubscriptionsManager => CoreObjectManager.SubscriptionsManager;

		public IReadOnlyCollection<IPublisher>? Publishers { get; set; }

		public EventProcessing EventProcessing { get; }

		public bool TryGetExpression(string xml, out Expression expression)
			=> ExpressionCache.TryGet(xml, out expression);

		public void AddExpression(string xml, Expression expression)
			=> ExpressionCache.Set(xml, expression);

		public override bool IsValidObject()
			=> OwnerImpl?.IsValidObject() ?? false;

		/// <summary>
		/// Activator.CreateInstance wraps constructor exceptions in TargetInvocationException;
		/// rethrowing the inner exception lets callers see the wrapper's own exception type.
		/// </summary>
		private static CollectionWrapperImpl EnsureImplementation(object collection)
		{
			try
			{
				return InnerEnsureImplementation(collection);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException ?? ex;
			}
		}

		/// <summary>
		/// Selection order: first unwrap Lazy&lt;T&gt;, then try IModelCollection, then a generic
		/// IList&lt;T&gt; type, and otherwise take an array snapshot of the sequence.
		/// </summary>
		private static CollectionWrapperImpl InnerEnsureImplementation(object collection)
		{
			var type = collection.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>))
			{
				// Reading Value forces the Lazy to create its value; a null value throws
				// ArgumentNullException.
				collection = type.GetProperty("Value")!.GetValue(collection);
				ArgumentNullException.ThrowIfNull(collection, nameof(collection));
				type = collection.GetType();
			}

			// The item type is the first generic argument of the concrete collection type, so a
			// source typed SomeCollection<IConcept> yields ModelCollectionWrapperImpl<IConcept>; a
			// non-generic type here would make First() throw.
			if (collection is IModelCollection)
			{
				var itemType = type.GetGenericArguments().First();
				return (CollectionWrapperImpl)Activator.CreateInstance(
					typeof(ModelCollectionWrapperImpl<>).MakeGenericType(itemType),
					collection)!;
			}

			// The type must itself be generic and implement some IList<T>; the item type is still
			// taken from the type's own first generic argument, not from the interface.
			if (type.IsGenericType && type.GetInterfaces().Any(itf => itf.IsGenericType &&
				itf.GetGenericTypeDefinition() == typeof(IList<>)))
			{
				var itemType = type.GetGenericArguments().First();
				return (CollectionWrapperImpl)Activator.CreateInstance(
					typeof(GenericCollectionWrapperImpl<>).MakeGenericType(itemType),
					collection)!;
			}

			// Fallback: the sequence is copied once, so later changes to the source are not seen;
			// the cast throws InvalidCastException unless the source is an IEnumerable of a
			// reference type.
			return new GenericCollectionWrapperImpl<object?>(((IEnumerable<object?>)collection).ToArray());
		}

		public override ObjectState GetState()
			=> OwnerImpl?.GetState() ?? ObjectState.None;

		public void SetCollection(object collection)
		{
			_collection = collection ?? throw new ArgumentNullException(nameof(collection));
			// Dropping the wrapper makes the next Implementation access rebuild it from the new
			// source; subscription state is not changed here.
			_implementation = null;
		}

		public bool Contains(CoreObjectIdentifier objectId)
			=> Implementation.Contains(objectId);

		private bool GetAny()
			=> Implementation.Any();

		public bool Any()
			=> GetAny();

		/// <summary>
		/// Clamps a requested window to the current size and passes begin and end, not begin and
		/// count, to ItemsRange. Example with 10 items: index -2, count 5 becomes index 0, count 3,
		/// giving (0, 3); index 8, count 5 gives end 13, clipped to (8, 10).
		/// </summary>
		private ItemsRange EvaluateRange(int index, int count)
		{
			if (index < 0)
			{
				// A negative index shortens the count by the part of the window that lies before
				// zero.
				count += index;
				index = 0;
			}

			if (count <= 0)
				return new ItemsRange(0, 0);

			var max = InnerCount;
			if (index >= max)
				return new ItemsRange(0, 0);

			var end = index + count;
			// end < 0 catches int overflow, for example index 5 with the default count of
			// int.MaxValue, and clips it to the size.
			if (end > max || end < 0)
				end = max;

			return new ItemsRange(index, end);
		}

		/// <summary>
		/// GetItems keeps only results that are ApiObjectData, while GetApiCollectionRange adds the
		/// result unchanged.
		/// </summary>
		public virtual object? GetItemData(object? obj)
			=> ObjectManager.GetData(obj);

		protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
			=> OnProcessMessage(anEvent);

		/// <summary>
		/// base.Subscribe runs first so Subscribed is set, then the wrapper is invalidated before
		/// listening, so contents cached while unsubscribed are not reused.
		/// </summary>
		public override void Subscribe()
		{
			if (Subscribed)
				return;

			base.Subscribe();

			Implementation.Invalidate();
			Implementation.Subscribe(this, DefaultCollectionSubscriptionInfo);
		}

		public override void Unsubscribe()
		{
			if (!Subscribed)
				return;

			base.Unsubscribe();
			// Calling Unsubscribe builds the wrapper if it was never built.
			Implementation.Unsubscribe(this, DefaultCollectionSubscriptionInfo);
		}

		/// <summary>
		/// Returns true for NeedCalculatePropertyEvent even when not subscribed, so the event is
		/// consumed and no collection event is queued; recalculation is requested only while
		/// subscribed.
		/// </summary>
		protected bool DefaultProcessMessage(Event anEvent)
		{
			if (anEvent is NeedCalculatePropertyEvent)
			{
				if (Subscribed)
					ObjectManager.NeedCalculate(this);
				return true;
			}

			return false;
		}

		/// <summary>
		/// A null input gives null, not an empty list. Identifiers are resolved through the
		/// registry, and both resolved and model objects are kept only if alive. Any other item
		/// type is dropped.
		/// </summary>
		private IReadOnlyList<ApiObjectData>? GetItems(IEnumerable? items)
		{
			if (items == null)
			{
				return null;
			}

			var result = new List<object>();

			foreach (var item in items)
			{
				if (item is CoreObjectIdentifier id)
				{
					var registeredObject = _registry.GetObject(id);
					if (registeredObject.IsAlive())
					{
						result.Add(GetItemData(registeredObject));
					}

					continue;
				}

				if (item is IModelObject modelObject && modelObject.IsAlive())
				{
					result.Add(GetItemData(modelObject));
				}
			}

			// GetItemData can return null or other data types, and OfType removes those.
			return result.OfType<ApiObjectData>().ToList();
		}

		/// <summary>
		/// An action value outside the five known ones throws ArgumentOutOfRangeException.
		/// </summary>
		private NotifyCollectionChangedActionEnum GetAction(NotifyCollectionChangedAction action)
			=> action switch
			{
				NotifyCollectionChangedAction.Add => NotifyCollectionChangedActionEnum.Add,
				NotifyCollectionChangedAction.Remove => NotifyCollectionChangedActionEnum.Remove,
				NotifyCollectionChangedAction.Replace => NotifyCollectionChangedActionEnum.Replace,
				NotifyCollectionChangedAction.Move => NotifyCollectionChangedActionEnum.Move,
				NotifyCollectionChangedAction.Reset => NotifyCollectionChangedActionEnum.Reset,
				_ => throw new ArgumentOutOfRangeException(nameof(action), action, null)
			};

		public void OnProcessMessage(Event anEvent)
		{
			// A calculation request stops here and never produces a collection event.
			if (DefaultProcessMessage(anEvent))
				return;

			var eventArgs = (anEvent as CollectionChangedEvent)?.EventArgs;

			if (eventArgs != null)
			{
				switch (eventArgs.Action)
				{
					// Add and Replace carry both the new items and the old items.
					case NotifyCollectionChangedAction.Add:
					case NotifyCollectionChangedAction.Replace:
						ObjectManager.EnqueueEvent(new CollectionApiEvent(
							Identifier,
							GetAction(eventArgs.Action),
							GetItems(eventArgs.NewItems),
							GetItems(eventArgs.OldItems)));
						break;
					// Remove sends an empty array, not null, for the new items.
					case NotifyCollectionChangedAction.Remove:
						ObjectManager.EnqueueEvent(new CollectionApiEvent(
							Identifier,
							GetAction(eventArgs.Action),
							Array.Empty<ApiObjectData>(),
							GetItems(eventArgs.OldItems)));
						break;
					// Move uses the index-based event form, with the moved items and the new and
					// old starting indexes.
					case NotifyCollectionChangedAction.Move:
						ObjectManager.EnqueueEvent(new CollectionApiEvent(
							Identifier,
							GetItems(eventArgs.NewItems),
							eventArgs.NewStartingIndex,
							eventArgs.OldStartingIndex));
						break;
					// Reset, and any action not listed above, is sent as Reset with no items.
					default:
						ObjectManager.EnqueueEvent(new CollectionApiEvent(
							Identifier,
							NotifyCollectionChangedActionEnum.Reset,
							null,
							null));
						break;
				}

				// Returning here keeps typed change events from also queuing the Reset below.
				return;
			}

			// По факту default: - но приняли решение: всем обрабатывать явно (даже если регистрация
			// пришла для типов, не влезающих по интерфейс).
			ObjectManager.EnqueueEvent(new CollectionApiEvent(
				Identifier, NotifyCollectionChangedActionEnum.Reset, null, null));
		}

		/// <summary>
		/// The default arguments cover the whole collection; EvaluateRange first clips the window,
		/// so out-of-range requests return an empty list.
		/// </summary>
		public IReadOnlyList<object> GetApiCollectionRange(int index = 0, int count = int.MaxValue)
		{
			var itemsRange = EvaluateRange(index, count);
			var result = new List<object>(itemsRange.Size);
			var items = Implementation.GetRange(itemsRange.Begin, itemsRange.Size);
			for (var i = 0; i < itemsRange.Size; i++)
			{
				// The loop indexes up to Size and relies on GetRange returning at least that many
				// items.
				result.Add(GetItemData(items[i])!);
			}

			return result;
		}

		/// <summary>
		/// Any object that is not an ICalculateableImpl becomes null and compares unequal.
		/// </summary>
		public override bool Equals(object? obj)
			=> Equals(obj as ICalculateableImpl);

		/// <summary>
		/// Hashing the identifier keeps GetHashCode consistent with Equals.
		/// </summary>
		public override int GetHashCode()
			=> Identifier.GetHashCode();

		public override void OnRelease()
		{
			// Base release runs first, then the cache is disposed under the same lock that guards
			// its creation, and finally the collection unsubscribes.
			base.OnRelease();

			if (_expressionCache != null)
			{
				lock (_expressionslock)
				{
					_expressionCache?.Dispose();
				}
			}

			Unsubscribe();
		}
	}
}
