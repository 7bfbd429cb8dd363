/*
 * Stores the computed value as a strong reference, so it stays cached until a publisher event or
 * Update clears the calculated flag; all caching and subscription logic lives in
 * CalculatedMemberBase.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public class CalculatedMember<T> : CalculatedMemberBase<T>
	{
		public CalculatedMember(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName,
			Func<IList<IPublisher?>?>? getPublishersFunc, Func<T?> getValueFunc, Func<T?, bool>? setValueFunc) :
			base(owner,  subscriptionsManager, propertyName, getPublishersFunc, getValueFunc, setValueFunc)
		{
		}

		public CalculatedMember(IPublisher owner, ISubscriptionsManager? subscriptionsManager, string propertyName, 
			Func<IPublisher?> getPublisherFunc, Func<T?> getValueFunc, Func<T?, bool>? setValueFunc) : 
			base(owner,  subscriptionsManager, propertyName, getPublisherFunc, getValueFunc, setValueFunc)
		{
		}

		protected override T? InnerValue { get; set; }
	}
}
