/*
 * Links a document to a document owner and derives the object's access right from both.
 * CalculateRight first re-subscribes to the current document and owner, then returns the lower of
 * their two rights. When any subscribed publisher raises a right change, or this object reports a
 * member change, OnRightMustBeUpdated resets the stored right and publishes the old and new value.
 * The subscription handler is created lazily once and reused; each calculation hands it a fresh
 * publisher list matching the current links.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    public class OwnedDocument : ModelObject, IOwnedDocument
    {
        private readonly IPropertiesModelRegistry _registry;
        private MemberEventHandler _subscriber;

        public OwnedDocument(IOwnedDocumentData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public new IOwnedDocumentData Data => (IOwnedDocumentData)base.Data;

        /// <summary>
        /// The getter asks the documents factory for a document wrapper on each read; the setter
        /// stores the data object, or null when given null.
        /// </summary>
        public IDocument Document
        {
            get => _registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateDocument(Data.Document);
            set => Data.Document = value?.Data;
        }

        public IDocumentOwner DocumentOwner
        {
            // The generic factory result is cast, so data that does not produce an IDocumentOwner
            // throws InvalidCastException.
            get => (IDocumentOwner)_registry.ModelObjectsFactory.Create(Data.DocumentOwner);
            set => Data.DocumentOwner = value?.Data;
        }

        public void Delete() => Data.PrivateDelete();

        /// <summary>
        /// Subscribing happens before the null check, so a missing document or owner is still
        /// watched and a later assignment triggers recalculation. With either link missing, the
        /// result is a right with all three flags false. Otherwise the rights of both data objects
        /// must have values, and whichever compares lower is returned, so the more restrictive side
        /// wins.
        /// </summary>
        public Right? CalculateRight()
        {
            ResubscribeForRightMustBeUpdated();

            if (Document == null || DocumentOwner == null)
                return new Right(false, false, false);

            var onlineRight = Document.Data.Right;
            var offlineRitght = DocumentOwner.Data.Right;

            return onlineRight.Value < offlineRitght.Value ? onlineRight : offlineRitght;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case nameof(Data.Document):
                    OnPropertyChanged(nameof(Data.Document));
                    break;

                case nameof(Data.DocumentOwner):
                    OnPropertyChanged(nameof(Data.DocumentOwner));
                    break;
            }
        }

        private void ResubscribeForRightMustBeUpdated()
        {
            if (_subscriber == null)
            {
                _subscriber = new MemberEventHandler(
                    SubscriptionsManager,
                    new SubscriptionInfo(SubscriptionPriority.BelowNormal),
                    OnRightMustBeUpdated
                );
            }

            // The two member proxies on this object report changes of which document or owner is
            // linked. The data objects themselves are added only when both links exist, so their
            // right changes are heard only then.
            var publishers = new List<IPublisher>
            {
                new MemberProxy(this, nameof(Document), SubscriptionMode.Hard),
                new MemberProxy(this, nameof(DocumentOwner), SubscriptionMode.Hard)
            };

            if (Document != null && DocumentOwner != null)
            {
                publishers.Add(Document.Data);
                publishers.Add(DocumentOwner.Data);
            }

            _subscriber.SetPublishers(publishers, SubscriptionMode.Hard);
        }

        /// <summary>
        /// Ignores every event except RightChangedEvent and member changes of Document or
        /// DocumentOwner. It then recomputes the right and passes both the old and the new value on.
        /// </summary>
        private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            if (!(@event is RightChangedEvent) && !Equals(publisher, this))
                return;

            // The old right is read before ResetRight, so the notification carries the value from
            // before the reset alongside the newly read one.
            var oldRight = Data.Right;
            Data.ResetRight();
            var right = Data.Right;

            Data.NotifyRightChangedEvent(oldRight, right);
        }
    }
}
