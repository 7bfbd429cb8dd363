/*
 * Wraps a stored property-implementation record as a model object, so callers work with wrapper
 * objects instead of raw data. The link, origin, qualifier and owner properties are rebuilt
 * through registry factories on every read, and on write they store the wrapped object's data, or
 * null. The cloned-implementations collection is created on demand by the members factory and held
 * only through a weak reference. CloneLinkedPropertyValue pushes this implementation's assigned
 * value onto a clone's owner, or clears the clone's contract value, and then re-clones it. Change
 * notifications from the data layer are renamed to the matching wrapper property names.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using System;
using static Welletec.Polynom.Wrapper.Properties.StringResources;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    public class PropertyImplementation : ModelObject, IPropertyImplementation
    {
        #region constructors
        /// <summary>
        /// Message for the InvalidOperationException thrown by CloneLinkedPropertyValue; it is read
        /// from the string resources.
        /// </summary>
        public string LinkedPropertySyncError => PropertyImplementationLinkedPropertySyncError;

        public PropertyImplementation(IPropertyImplementationData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
                : base(data, subscriptionsManager, registry) 
        {
            _registry = registry;
            // Cached once here because ClonedImpls asks this factory for its collection wrapper on
            // every access.
            _collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory; 
        }            

        #endregion

        #region data properties

        /// <summary>
        /// Hides the base Data with a typed view. The cast holds because the constructor passes an
        /// IPropertyImplementationData to the base.
        /// </summary>
        public new IPropertyImplementationData Data => (IPropertyImplementationData)base.Data;

        #endregion

        /// <summary>
        /// The weak-reference field is passed by ref, so the factory can store the member it builds
        /// and reuse it on later reads. The collection is backed by Data.ClonedImpls.
        /// </summary>
        public IModelCollection<IPropertyImplementation> ClonedImpls => 
            _collectionWrappersFactory.EnsureStoredCollectionMember
                <IPropertyImplementationData, IPropertyImplementation>
                    (ref _clonedImplsMember, Data.ClonedImpls, this, nameof(ClonedImpls))
                        .Collection;

        #region object properties

        public ILinkInstance? LinkInstance
        {
            get
            {
                // The factory is called on every get rather than the result being cached, so two
                // reads should not be compared by reference.
                return _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkInstance(Data.LinkMember);
            }
            set
            {
                // Assigning null clears the stored link member.
                Data.LinkMember = value?.Data;
            }
        }

        public IPropertyImplementation? OriginImpl
        {
            get
            {
                return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyImplementation(Data.OriginImpl);
            }
            set
            {
                Data.OriginImpl = value?.Data;
            }
        }

        public IPropertyQualifier? PropertyQualifier
        {
            get
            {
                // Built by the generic factory and then cast. If the factory returns an object
                // that does not implement IPropertyQualifier, the cast throws
                // InvalidCastException.
                return (IPropertyQualifier?)_registry.ModelObjectsFactory.Create(Data.PropertyQualifier);
            }
            set
            {
                Data.PropertyQualifier = value?.Data;
            }
        }

        public IPropertyOwner? PropOwnerImpl
        {
            get
            {
                return (IPropertyOwner?)_registry.ModelObjectsFactory.Create(Data.PropValueOwnerImpl);
            }
            set
            {
                Data.PropValueOwnerImpl = value?.Data;
            }
        }

        /// <summary>
        /// Brings the clone's owner into line with this implementation. A linked clone receives
        /// this owner's assigned value, and an unlinked clone has its contract value deleted. In
        /// both cases ClonePropertyValue runs only after the preceding step reports success.
        /// </summary>
        public void CloneLinkedPropertyValue(IPropertyImplementation clonedPropertyImplementation)
        {
            IPropertyOwner thisOwner = PropOwnerImpl;
            IPropertyQualifier thisPropQualifier = PropertyQualifier;

            IPropertyOwner clonedOwner = clonedPropertyImplementation.PropOwnerImpl;
            // Clones whose qualifier is not a concept property source are left untouched.
            if (clonedPropertyImplementation.PropertyQualifier is not IConceptPropertySource clonedConceptSource)
                return;

            IContractRealization? realization = clonedOwner.GetRoleRealizedContract(clonedConceptSource.Concept);
            // The method also stops when the clone owner realizes the concept's contract through a
            // role whose realization has no property values of its own.
            if ((realization != null) && (!realization.HasOwnPropertyValues()))
                return;

            if (clonedPropertyImplementation.LinkInstance == null)
            {
                // For an unlinked clone, the re-clone runs only if the delete returned true.
                if (clonedOwner.DeleteContractPropValueBy(clonedConceptSource))
                    clonedOwner.ClonePropertyValue(clonedConceptSource);
            }
            else
            {
                // For a linked clone, the value comes from this implementation's owner and
                // qualifier, not from the clone's.
                IAssignedPropValue? assignedValue = thisOwner.GetAssignedPropValue(thisPropQualifier);

                if (assignedValue != null)
                {
                    // An assigned entry without a PropertyValue cannot be copied, so the method
                    // throws.
                    if (assignedValue.PropertyValue == null)
                        throw new InvalidOperationException(LinkedPropertySyncError);

                    // The value and its measure unit are written straight to the clone. The
                    // re-clone runs only when StaticAssignDirect returns true.
                    if (clonedOwner.StaticAssignDirect(clonedConceptSource, assignedValue.PropertyValue, 
                        assignedValue.MeasureUnit))
                    {
                        clonedOwner.ClonePropertyValue(clonedConceptSource);
                    }
                }
                else
                {
                    // When this owner has no assigned value, the clone's contract value is
                    // deleted, exactly as in the unlinked branch.
                    if (clonedOwner.DeleteContractPropValueBy(clonedConceptSource))
                        clonedOwner.ClonePropertyValue(clonedConceptSource);
                }
            }
        }

        #endregion

        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <summary>
        /// Maps data member names to wrapper property names, for example "PropValueOwnerImpl"
        /// becomes PropOwnerImpl. Any other name gets only the base handling.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case "LinkMember":
                    OnPropertyChanged(nameof(LinkInstance));
                    break;
                case "OriginImpl":
                    OnPropertyChanged(nameof(OriginImpl));
                    break;
                case "PropertyQualifier":
                    OnPropertyChanged(nameof(PropertyQualifier));
                    break;
                case "PropValueOwnerImpl":
                    OnPropertyChanged(nameof(PropOwnerImpl));
                    break;
            }
        }

        #region private fields

        private readonly IMembersFactory _collectionWrappersFactory;
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// A weak reference, so the collection member can be collected when nothing else holds it.
        /// EnsureStoredCollectionMember rebuilds it through this field.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPropertyImplementation>>? _clonedImplsMember;

        #endregion
    }
}
