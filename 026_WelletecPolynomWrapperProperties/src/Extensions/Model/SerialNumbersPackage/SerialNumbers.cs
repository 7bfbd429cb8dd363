/*
 * Wraps a stored serial-numbers record as a model object. The four numbers pass straight through
 * to the data. The group, catalog, reference and owner are turned into model objects by the common
 * factory on each read, and are stored back as their data. Data member changes are relayed as
 * property-change notifications for the wrapper property of the same name. CalculateRight takes
 * the access right from the owner and subscribes this object, so that on its next change the
 * cached right on the data is reset and a right-change event is raised.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public class SerialNumbers : ModelObject, ISerialNumbers
    {
        private readonly ICommonModelRegistry _registry;

        #region Init

        public SerialNumbers(ISerialNumbersData data, ICommonModelRegistry registry, ISubscriptionsManager subscriptionsManager) 
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        #endregion

        #region Properties

        public ISerialNumbersData Data
        {
            get { return (ISerialNumbersData)base.Data; }
        }

        public IBaseCatalog Catalog
        {
            get
            {
                // Each read makes a new model object through the factory and casts it to the
                // catalog type.
                return (IBaseCatalog)_registry.ModelObjectsFactory.Create(Data.Catalog);
            }
            // Null clears the stored catalog; otherwise only the model object's data is kept.
            set { Data.Catalog = value == null ? null : value.Data; }
        }

        public int CatalogNumber
        {
            get { return Data.CatalogNumber; }
            set { Data.CatalogNumber = value; }
        }

        public IBaseGroup Group
        {
            get
            {
                return (IBaseGroup)_registry.ModelObjectsFactory.Create(Data.Group);
            }
            set { Data.Group = value == null ? null : value.Data; }
        }

        public int GroupNumber
        {
            get { return Data.GroupNumber; }
            set { Data.GroupNumber = value; }
        }

        public IReference Reference
        {
            get
            {
                return (IReference)_registry.ModelObjectsFactory.Create(Data.Reference);
            }
            set { Data.Reference = value == null ? null : value.Data; }
        }

        public int ReferenceNumber
        {
            get { return Data.ReferenceNumber; }
            set { Data.ReferenceNumber = value; }
        }

        public int VaultNumber
        {
            get { return Data.VaultNumber; }
            set { Data.VaultNumber = value; }
        }

        public ISerialNumberOwner SerialNumberOwner
        {
            get
            {
                return (ISerialNumberOwner)_registry.ModelObjectsFactory.Create(Data.SerialNumberOwner);
            }
            // Stores the owner's data, the same value CreateSerialNumbers sets on a new record.
            set { Data.SerialNumberOwner = value.Data; }
        }

        #endregion
        public Right? CalculateRight()
        {
            // Resubscribing before answering means a later change to this object triggers a right
            // reset.
            ResubscribeForRightMustBeUpdated();
            // When the owner or its data is missing, the fixed default Right(true, true, false) is
            // returned.
            return SerialNumberOwner?.Data?.Right ?? new Right(true, true, false);
        }
        #region MethodsServices

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            // Each listed name raises PropertyChanged for the wrapper property of the same name;
            // other names reach the base handler alone.
            switch (memberName)
            {
                case nameof(Catalog):
                    OnPropertyChanged(nameof(Catalog));
                    break;
                case nameof(CatalogNumber):
                    OnPropertyChanged(nameof(CatalogNumber));
                    break;
                case nameof(Group):
                    OnPropertyChanged(nameof(Group));
                    break;
                case nameof(GroupNumber):
                    OnPropertyChanged(nameof(GroupNumber));
                    break;
                case nameof(Reference):
                    OnPropertyChanged(nameof(Reference));
                    break;
                case nameof(ReferenceNumber):
                    OnPropertyChanged(nameof(ReferenceNumber));
                    break;
                case nameof(VaultNumber):
                    OnPropertyChanged(nameof(VaultNumber));
                    break;
                case nameof(SerialNumberOwner):
                    OnPropertyChanged(nameof(SerialNumberOwner));
                    break;
            }
        }

        #endregion

        #region Implementation

        #region Subscriptions
        private Subscriber _subscriber;
        private void ResubscribeForRightMustBeUpdated()
        {
            // The subscriber is created once and reused. Each call hands it this object as its
            // only publisher, with normal priority and in hard mode.
            if (_subscriber == null)
            {
                _subscriber = new Subscriber(SubscriptionsManager)
                {
                    EventProcessing = OnRightMustBeUpdated
                };
            }
            var publishers = new List<IPublisher> { this };
            _subscriber.AssignPublishers(publishers, new SubscriptionInfo(SubscriptionPriority.Normal), SubscriptionMode.Hard);
        }
        private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            // The old right must be read before ResetRight; otherwise the notification would carry
            // the same value as both old and new.
            Right oldRight = ((IAccessControlObject)Data).Right;
            ((IAccessControlObject)Data).ResetRight();
            Right newRight = ((IAccessControlObject)Data).Right;
            ((IAccessControlObject)Data).NotifyRightChangedEvent(oldRight, newRight);
        }
        #endregion
        #endregion
    }
}
