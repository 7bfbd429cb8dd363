/*
 * Wraps a catalog's stored security record. It exposes the rights, the per-concept securities and
 * the security concepts as lazily wrapped collections, together with the catalog being protected.
 * Runtime work is handed outward: StructureSecurity is the catalog's own security object, new
 * rights come from the catalogization package registry, and concept securities are resolved by the
 * data object and wrapped by the package factory. When creation completes, it grants default
 * rights to the experts and users roles and then recalculates all rights; assigning another
 * catalog also triggers a recalculation. Its parent-right queries report no parent right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /*&
		<AConceptNamespace>Welletec.Polynom.Properties.Catalogization</AConceptNamespace>
		<AConceptTitle>Catalogization</AConceptTitle>
		<AConceptAssembly>CatalogizationAm.ForWrapper.ModelImplementation</AConceptAssembly>
		<AConceptOuterClass>CatalogizationAmForWrapperExtensionsModelCatalogization</AConceptOuterClass>
		<AConceptCoreObjectInterface>ICatalogSecurityStorableData</AConceptCoreObjectInterface>
		<AConceptFullCoreObjectInterface>Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ICatalogSecurityStorableData</AConceptFullCoreObjectInterface>
		<AConceptSConceptCode>CatalogSecurityStorable</AConceptSConceptCode>
		<AConceptProjectId>78875f48-62c4-47e5-82bc-29cdc77f501b</AConceptProjectId>
		<AConceptCodeFileName>CatalogSecurityStorable.cs</AConceptCodeFileName>
		<AConceptScriptLanguage>Pr</AConceptScriptLanguage>
		<ConceptUid>9c42e253-31ba-4cc5-bdf6-c5e006c502f0</ConceptUid>
    	<Guid9>0a43a444-507d-4e45-98a6-c4feedf81553</Guid9>
		<Guid6>b83e2b0a-9512-4a27-98f6-9738ad9e3446</Guid6>
		<Guid3>4f59313f-bc0c-444c-8596-25273312efcd</Guid3>
		<AConceptInnerMemberName>CatalogSecurityStorable</AConceptInnerMemberName>
    	<AConceptCoreObjectNamespace>Welletec.Polynom.Engine.CatalogizationAm.ForWrapper.RuntimeModel.Security</AConceptCoreObjectNamespace>
    	<ImplementsSecurableConcept>false</ImplementsSecurableConcept>
		<AConceptTaskCode>CPCAMW-14661</AConceptTaskCode>
    &*/

    public class CatalogSecurityStorable : ModelObject, ICatalogSecurityStorable, IStructureSecurityStorable, IInNeedToCompleteCreate
    {
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Factory from the common registry that builds the stored-collection wrappers for the
        /// three collection properties.
        /// </summary>
        private readonly IMembersFactory _collectionWrappersFactory;
        /// <summary>
        /// Each collection wrapper is held through a weak reference and passed by ref to
        /// EnsureStoredCollectionMember, so the factory can set the reference it tracks.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IStructureConceptSecurity>> _conceptSecurityDataMember;
        private WeakReference<IStoredCollectionMember<IStructureRightStorable>> _rightsMember;
        private WeakReference<IStoredCollectionMember<IConcept>> _securityConceptMember;

        public CatalogSecurityStorable(
            ICatalogSecurityStorableData data,
            IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, (IModelRegistry)registry)
        {
            _registry = registry;
            _collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
        }

        IStructureSecurityData IStructureSecurityStorable.Data => Data;

        public ICatalogSecurityStorableData Data => (ICatalogSecurityStorableData)base.Data;

        //$<StoredCollectionProperty>
		//ConceptSecurityData
		//$</StoredCollectionProperty>
        public IModelCollection<IStructureConceptSecurity> ConceptSecurityData // StoredCollectionProperty
        {
            get
            {
                return _collectionWrappersFactory.EnsureStoredCollectionMember(
					ref _conceptSecurityDataMember,
					Data.StructureConceptSecurityData,
					this,
					"ConceptSecurityData")
                .Collection;
            }
        }
		//$<StoredCollectionProperty>
		//Rights
		//$</StoredCollectionProperty>
        public IModelCollection<IStructureRightStorable> Rights // StoredCollectionProperty
        {
            get
            {
                return _collectionWrappersFactory.EnsureStoredCollectionMember(
					ref _rightsMember,
					Data.Rights,
					this,
					"Rights")
                .Collection;
            }
        }
		//$<StoredCollectionProperty>
		//SecurityConcept
		//$</StoredCollectionProperty>
        public IModelCollection<IConcept> SecurityConcept // StoredCollectionProperty
        {
            get
            {
                return _collectionWrappersFactory.EnsureStoredCollectionMember(
					ref _securityConceptMember,
					Data.SecurityConcept,
					this,
					"SecurityConcept")
                .Collection;
            }
        }

        public IStructureConceptSecurity EnsureRoleSecurityConcept(IConcept obj)
        {
            // The concept is reduced to its Data (null stays null). The data object's
            // EnsureRoleSecurityConcept result is then wrapped by the package factory;
            // GetRoleSecurityConcept below follows the same path.
            return _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateConceptSecurity(Data.EnsureRoleSecurityConcept(obj?.Data));
        }

        public IStructureConceptSecurity GetRoleSecurityConcept(IConcept obj)
        {
            return _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateConceptSecurity(Data.GetRoleSecurityConcept(obj?.Data));
        }

        public bool RemoveRoleSecurityConcept(IConcept obj)
        {
            // Returns the data object's result directly; nothing is wrapped.
            return Data.RemoveRoleSecurityConcept(obj?.Data);
        }

		//$<BaseProperty>
		//StructureSecurity
		//$</BaseProperty>
        public IStructureSecurity StructureSecurity // PseudoProp
        {
            get 
            {
                // Needs a catalog to be assigned first, because CatalogWithSecurity is
                // dereferenced without a null check.
                return CatalogWithSecurity.Security;
            }
        }
        //$<ReadonlySingleProperty>
		//SecurityObject
		//$</ReadonlySingleProperty>
        public IStructureItemWithSecurity SecurityObject // PseudoProp
        {
            get { return CatalogWithSecurity; }
        }
        //$<BaseProperty>
		//CatalogWithSecurity
		//$</BaseProperty>
        public ICatalogWithSecurity CatalogWithSecurity // PseudoProp
        {
            // Each get wraps the stored catalog through the general model factory and casts the
            // result to ICatalogWithSecurity.
            get { return (ICatalogWithSecurity)_registry.ModelObjectsFactory.Create(Data.SecuritableCatalog); }
            set
			{
				// The old and new wrappers are read before and after the write. Assigning null
				// stores null but never starts a recalculation.
				var oldValue = CatalogWithSecurity;
				Data.SecuritableCatalog = value?.Data;
                var newValue = CatalogWithSecurity;
                // Rights are recalculated only when another catalog is actually assigned.
                if(oldValue != newValue && newValue != null) this.StructureSecurity.RecalculateAllRights();
			}
        }

        public IStructureRightStorable GetParentRightByRight(IStructureRightStorable structureRightStorable)
        {
            // Always returns null. GetParentRightBySecuritySubject likewise returns null, and
            // SubscribeParentRightInnerBySecuritySubject returns nothing to subscribe to.
            return null;
        }

        public IStructureRightStorable GetParentRightBySecuritySubject(ISecurityAccessSubject subject)
        {
            return null;
        }


        public IList<IPublisher> SubscribeParentRightInnerBySecuritySubject(IRole structureRightSubject)
        {
            // Returns a fresh empty array, so callers can enumerate the result without a null
            // check.
            return new IPublisher[0];
        }

		//$SSecurableConcept<UserCode>

        public void CompleteCreate()
        {
            CompleteCreateInner();
        }
        // public void CompleteCreateBySecuritableObject() should stay commented. It is decoration method.

        // //$DirectSetterInClass
        // public void IncreaseReference() should stay commented. It is decoration method.
        // //$DeleteMethodDeclaration
        public void Delete()
        {
			Data.PrivateDelete();
        }

        // //$DirectSetterInClass
        // public void DecreaseReference() should stay commented. It is decoration method.

		//$AdditionalCode

		#region AdditionalCode

        public IStructureRightStorable AddRight(ISecurityAccessSubject subject)
        {
            // Keeps at most one right per subject: if a right with an equal subject already
            // exists, it is returned instead of creating a second one.
            var existRight = Rights.FirstOrDefault(right => Equals(right.Subject, subject));

            if (existRight != null)
            {
                return existRight;
            }

            // New rights are created by the package registry, with this storable security as their
            // owner.
            return _registry.CatalogizationPackageRegistry.CreateSecuritableCatalogRight(this, subject);
        }
		
		public void RemoveRight(ISecurityAccessSubject subject)
        {
            // The cast requires every stored right matched here to be an ICatalogRightStorable.
            var rightToDel = (ICatalogRightStorable)Rights.FirstOrDefault(right => Equals(right.Subject, subject));
			
			// Child rights of the subject are removed first, then the right itself. With no
			// matching right, both steps are skipped.
			rightToDel?.DeleteAllChildRights();

            if (rightToDel == null)
            {
                return;
            }

            rightToDel.Delete();
        }

        private void ApplySecuritableCatalogDefaultRights()
        {
            var expertsRole = _registry.SecurityModelRegistry.ExpertsRole;
            // Rights are added through the runtime StructureSecurity. CreatingDeleting is granted
            // only when that call returns a right; the users role gets a right with its default
            // flags.
            var expertsRight = this.StructureSecurity.AddRight(expertsRole);
            if (expertsRight != null)
            {
                expertsRight.CreatingDeleting = true;
            }

            var usersRole = _registry.SecurityModelRegistry.UsersRole;
            this.StructureSecurity.AddRight(usersRole);
        }

        private void CompleteCreateInner()
        {
            // Default rights are applied before the recalculation, so the recalculated rights
            // include them.
            ApplySecuritableCatalogDefaultRights();
            this.StructureSecurity.RecalculateAllRights();
        }

		# endregion

		#region SubscriptionTarget

		protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                // Only SecuritableCatalog is passed on, under the wrapper property name
                // CatalogWithSecurity.
                case "SecuritableCatalog": OnPropertyChanged("CatalogWithSecurity"); break;
            }
        }

		# endregion
        
    }
}
