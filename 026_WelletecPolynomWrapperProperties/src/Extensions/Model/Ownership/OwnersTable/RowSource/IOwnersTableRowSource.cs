/*
 * Supplies a set of property owners and a list of predefined concepts, and acts as both subscriber
 * and publisher.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using System.Collections.Generic;
using Subscriptions = Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.RowSource
{
  public interface IOwnersTableRowSource : Subscriptions.ISubscriber, Subscriptions.ISubscriptionMember, Subscriptions.IPublisher
  {
    IList<IConcept> PredefinedConcepts { get; }

    /// <summary>
    /// Being a set, it holds each owner at most once.
    /// </summary>
    ISet<IPropertyOwner> Items { get; }
  }
}
