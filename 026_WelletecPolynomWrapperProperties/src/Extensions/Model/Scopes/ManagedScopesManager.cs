/*
 * Keeps a published list of link scopes that either mirrors a link definition end's Scopes,
 * mirrors an element's LinkableScopes, or can be edited freely when neither source is set. Setting
 * one source clears the other, re-points the single subscriber to it and copies its contents in.
 * Later children-changed events from that source copy it in again. Direct edits are blocked while
 * a source is set; only copies made under the _viaSubscription flag get through.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
	public class ManagedScopesManager : ObjectListPublisher
	{
		private readonly MemberEventHandler _subscriber;
		private ILinkDefinitionEnd _linkDefinitionEnd;
		private IElement _linksSource;
		private bool _viaSubscription;

		public ManagedScopesManager(ISubscriptionsManager subscriptionsManager) : base(subscriptionsManager)
		{
			// Reacts only to the children-changed tag; each such event leads to EventProcessing.
			_subscriber = new MemberEventHandler(subscriptionsManager, new SubscriptionInfo(SubscriptionPriority.Normal, Tree.ChildrenChangedTag), EventProcessing);
		}

		public ILinkDefinitionEnd LinkDefinitionEnd
		{
			get => _linkDefinitionEnd;
		    set
			{
				// Setting the same end again keeps the current subscription and contents.
				if (_linkDefinitionEnd == value) return;
			    _linkDefinitionEnd = value;
			    // Setting null only drops the subscription: the last copied items remain and, with
			    // no source left, become editable.
			    _subscriber.UnSubscribeAllPublishers();
			    if (value != null)
			    {
			        _subscriber.SetPublishers(new List<IPublisher> {value.Scopes}, SubscriptionMode.Hard);
			        // Raised around Assign so that CanModify lets the copy through.
			        _viaSubscription = true;
			        Assign(value.Scopes);
			        _viaSubscription = false;
			    }
			    // Clearing the other source directly keeps only one source active, because its
			    // subscription was already removed above.
			    _linksSource = null;
			}
		}

		public IElement LinksSource
		{
			get => _linksSource;
			set
			{
				if (_linksSource == value) return;
				_linksSource = value;
				_subscriber.UnSubscribeAllPublishers();
				if (value != null)
				{
					// Follows the LinkableScopes member of the element, which also gives the first
					// fill.
					_subscriber.SetPublishers(new List<IPublisher> { new MemberProxy(value, nameof(IElement.LinkableScopes), SubscriptionMode.Hard) }, SubscriptionMode.Hard);
					_viaSubscription = true;
					Assign(value.LinkableScopes);
					_viaSubscription = false;
				}
				// Cleared for the same reason as _linksSource in the other setter.
				_linkDefinitionEnd = null;
			}
		}

		/// <summary>
		/// A read-only snapshot; later changes to the list are not reflected in it.
		/// </summary>
		public IList<ILinkScope> Scopes => Items.OfType<ILinkScope>().ToList().AsReadOnly();

		/// <summary>
		/// True while a source copy is running, or when no source is set.
		/// </summary>
		private bool CanModify => _viaSubscription || (_linkDefinitionEnd == null && _linksSource == null);

		~ManagedScopesManager()
		{
			SubscriberExtensions.UnSubscribeAllSubscribers(this);
			_subscriber.UnSubscribeAllPublishers();
		}

		public override void Add(object value)
		{
			if (CanModify)
			{
				if (value is ILinkScope)
				{
					// Accepts a single ILinkScope or a sequence of them; any other value is
					// ignored without error.
					base.Add(value);
				}
				else if (value is IEnumerable<ILinkScope> enumerable)
				{
					base.AddRange(enumerable);
				}
			}
		}

		public override void AddRange(IEnumerable<object> value)
		{
			if (CanModify)
				base.AddRange(value.OfType<ILinkScope>());
		}

		public override void Remove(object value)
		{
			if (value is ILinkScope && CanModify)
				base.Remove(value);
		}

		private void EventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
		{
			_viaSubscription = true;
			if (LinkDefinitionEnd != null)
			{
				// The end takes precedence if both are somehow set, matching the setters, which
				// leave only one active.
				Assign(LinkDefinitionEnd.Scopes);
			}
			else if (LinksSource != null)
			{
				Assign(LinksSource.LinkableScopes);
			}

			_viaSubscription = false;
		}
	}
}
