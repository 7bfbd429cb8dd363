/*
 * Wraps reference entry item data as a model object. It exposes the entry, the entry's reference
 * and the Id, all read from and written to the underlying data. The Entry and EntryReference
 * getters build wrappers from the data through the registry's factories. Setters store the wrapped
 * data, and null clears it. Member-change events for those two members are raised again as
 * property-change notifications. A companion class places the item in the classification tree.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using System;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public class ReferenceEntryItem : ModelObject, IReferenceEntryItem
    {
        private readonly IPropertiesModelRegistry _registry;
        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;

        public ReferenceEntryItem(IReferenceEntryItemData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            // This is created once per item and passed this, so GetDefaultLocation delegates to a
            // behavior bound to this instance.
            _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
        }

        public static string LocationClassId => "ReferenceEntryItemData";
        public static IRunTimeClass LocationDataRunTimeClass => ReferenceEntryItemData.RunTimeClass();

        public IReferenceEntryItemData Data => (IReferenceEntryItemData)base.Data;

        public IReferenceEntry Entry
        {
            get => (IReferenceEntry)_registry.ModelObjectsFactory.Create(Data.Entry);
            // A null value stores null through the null-conditional rather than throwing.
            set => Data.Entry = value?.Data;
        }

        public IReference EntryReference
        {
            get => _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateStandardReference(Data.EntryReference);
            set => Data.EntryReference = value?.Data;
        }

        /// <summary>
        /// Each access builds a new info object around this item.
        /// </summary>
        LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo => new ReferenceEntryLocationableObjectInfo(this);

        public string GetDefaultLocation() => _locateableApiObjectBehavior.GetDefaultLocation();

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // The base handler runs first. The switch then raises PropertyChanged only for Entry
            // and EntryReference, and other member names get nothing extra here.
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Entry):
                    OnPropertyChanged(nameof(Entry));
                    break;
                case nameof(EntryReference):
                    OnPropertyChanged(nameof(EntryReference));
                    break;
            }
        }
        /// <summary>
        /// Returns an empty string when the entry is null or has no name support, or when its name
        /// is null.
        /// </summary>
        public override string ToString() => ( (Entry as IAbleToHaveName)?.Name ) ?? string.Empty;
        public Guid Id
        {
            // The data is cast to IAbleToHaveIdData on every get and set, and the cast throws if
            // the data does not implement it.
            get => ((IAbleToHaveIdData)Data).Id;
            set => ((IAbleToHaveIdData)Data).Id = value;
        }
    }

    class ReferenceEntryLocationableObjectInfo : LocationableObjectInfo
    {
        public ReferenceEntryLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        internal IReferenceEntryItem ReferenceEntry => (IReferenceEntryItem)LocateableApiObject;

        /// <summary>
        /// The item alone is both the default and the only possible location.
        /// </summary>
        public override Location DefaultLocation => new Location(typeof(TreeView.ClassificationTree), new ILocateableApiObject[] { ReferenceEntry });

        public override System.Collections.Generic.IEnumerable<Type> GetLocationProducers()
        {
            return new[] { typeof(TreeView.ClassificationTree) };
        }

        public override System.Collections.Generic.IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            return new[] { DefaultLocation };
        }
    }
}
