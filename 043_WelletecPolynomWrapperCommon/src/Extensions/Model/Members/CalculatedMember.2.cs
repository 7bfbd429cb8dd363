/*
 * A calculated member that keeps its value in an ordinary auto-property, so the computed value
 * stays strongly referenced and is served from the cache until the base class marks it stale.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
	public class CalculatedMember<T> : CalculatedMemberBase<T>
	{
		public CalculatedMember(IPublisher owner, ISubscriptionsManager subscriptionsManager, string propertyName,
			Func<IList<IPublisher>> getPublishersFunc, Func<T> getValueFunc, Func<T, bool> setValueFunc)
			: base(owner, subscriptionsManager, propertyName, getPublishersFunc, getValueFunc, setValueFunc)
		{
		}

		public CalculatedMember(IPublisher owner, ISubscriptionsManager subscriptionsManager, string propertyName,
			Func<IPublisher> getPublisherFunc, Func<T> getValueFunc, Func<T, bool> setValueFunc)
			: base(owner, subscriptionsManager, propertyName, getPublisherFunc, getValueFunc, setValueFunc)
		{
		}

		/// <summary>
		/// This property holds the value strongly, unlike the weak-reference variants.
		/// </summary>
		protected override T InnerValue { get; set; }
	}
}
