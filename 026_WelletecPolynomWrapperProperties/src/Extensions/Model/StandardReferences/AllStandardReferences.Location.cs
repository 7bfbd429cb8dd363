/*
 * Lets the all-standard-references object be placed in the classification tree. The explicit
 * LocationableObjectInfo property builds a fresh info object on each read. That info object's
 * default and only location is a ClassificationTree location holding this object, while
 * GetDefaultLocation defers to the behavior built in the constructor. A change to the underlying
 * data's Name is also re-raised as a property change of this object.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public partial class AllStandardReferences : ILocateableApiObject
    {
        LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo
        {
            // A new info object is created on every read, so two reads never return the same
            // instance.
            get { return new AllStandardReferencesLocationableObjectInfo(this); }
        }

        public string GetDefaultLocation()
        {
            return _locateableApiObjectBehavior.GetDefaultLocation();
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            // The base class handles every member change first; only a Name change is forwarded,
            // because the Name property reads straight from Data.Name.
            if (memberName == nameof(Data.Name))
            {
                OnPropertyChanged(nameof(Data.Name));
            }
        }
    }

    internal class AllStandardReferencesLocationableObjectInfo : LocationableObjectInfo
    {
        public AllStandardReferencesLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        /// <summary>
        /// The located object is cast, so an object that is not IAllStandardReferences throws
        /// InvalidCastException when the default location is built.
        /// </summary>
        internal IAllStandardReferences AllStandardReferences => (IAllStandardReferences)LocateableApiObject;

        public override Location DefaultLocation => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { AllStandardReferences });

        public override IEnumerable<Type> GetLocationProducers()
        {
            return new[] { typeof(ClassificationTree) };
        }

        /// <summary>
        /// The producer type is ignored; every request yields the single default location.
        /// </summary>
        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            return new[] { DefaultLocation };
        }
    }

}
