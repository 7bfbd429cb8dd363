/*
 * Wraps a stored catalog-level right record for one subject and keeps its three access flags
 * consistent: CreatingDeleting implies ReadWrite, which implies Read. Each flag setter first runs
 * a before-hook, which also clears that flag on every child right when the flag is being switched
 * off, and then stores the result. If the stored value changed, an after-hook adjusts the other
 * flags. The after-hooks run inside AfterValueChangedInner, which suppresses notifications from
 * nested setter calls, so the structure security receives one ChangedRight for the whole cascade.
 * Lookups of child, parent and reference rights, and the reset of unique hashes, are passed to a
 * behavior object built per instance.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /*&
		<AConceptNamespace>Welletec.Polynom.Properties.Catalogization</AConceptNamespace>
		<AConceptTitle>Catalogization</AConceptTitle>
		<AConceptAssembly>CatalogizationAm.ForWrapper.ModelImplementation</AConceptAssembly>
		<AConceptOuterClass>CatalogizationAmForWrapperExtensionsModelCatalogization</AConceptOuterClass>
		<AConceptCoreObjectInterface>ICatalogRightStorableData</AConceptCoreObjectInterface>
		<AConceptFullCoreObjectInterface>Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ICatalogRightStorableData</AConceptFullCoreObjectInterface>
		<AConceptSConceptCode>CatalogRightStorable</AConceptSConceptCode>
		<AConceptProjectId>78875f48-62c4-47e5-82bc-29cdc77f501b</AConceptProjectId>
		<AConceptCodeFileName>CatalogRightStorable.cs</AConceptCodeFileName>
		<AConceptScriptLanguage>Pr</AConceptScriptLanguage>
		<ConceptUid>9c42e253-31ba-4cc5-bdf6-c5e006c502f0</ConceptUid>
    	<Guid9>0a43a444-507d-4e45-98a6-c4feedf81553</Guid9>
		<Guid6>b83e2b0a-9512-4a27-98f6-9738ad9e3446</Guid6>
		<Guid3>4f59313f-bc0c-444c-8596-25273312efcd</Guid3>
		<AConceptInnerMemberName>CatalogRightStorable</AConceptInnerMemberName>
    	<AConceptCoreObjectNamespace>Welletec.Polynom.Engine.CatalogizationAm.ForWrapper.RuntimeModel.Security</AConceptCoreObjectNamespace>
    	<ImplementsSecurableConcept>true</ImplementsSecurableConcept>
    	<IsStructureConceptRight>true</IsStructureConceptRight>
		<AConceptTaskCode>CPCAMW-14659</AConceptTaskCode>
    &*/

    public class CatalogRightStorable : ModelObject, ICatalogRightStorable, IStructureRightStorable, IInNeedToCompleteCreate
    {
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Holds the shared structure-right logic: child rights, the parent right, reference rights
        /// and hash reset. It is built once in the constructor from this instance and never
        /// replaced.
        /// </summary>
        private readonly IStructureRightStorableBehavior _structureRightStorableBehavior;
        /// <summary>
        /// True while an after-hook cascade is running; nested setter calls see it and skip their
        /// own ChangedRight notification.
        /// </summary>
        private bool _notificationsAreDisabled;

        public CatalogRightStorable(
            ICatalogRightStorableData data,
            IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, (IModelRegistry)registry)
        {
            _registry = registry;
            // Must come after _registry is assigned, because the factory is reached through it.
            _structureRightStorableBehavior = _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateStructureRightBehavior(this);
        }

        public ICatalogRightStorableData Data => (ICatalogRightStorableData)base.Data;

        /// <summary>
        /// Explicit implementation, so callers holding the structure-right interface get the same
        /// data object as the typed Data property.
        /// </summary>
        IStructureRightData IStructureRightStorable.Data => Data;

		//$PropertyDefinition
		//$ReferenceDefinition
		//$UserCodeDefinition1=
		//$UserCodeDefinition2=

        //$<BaseProperty>
		//Subject
		//$</BaseProperty>
        public IRole Subject // PseudoProp
        {
            get { return _registry.SecurityModelRegistry.ModelObjectsFactory.CreateRole(Data.Subject); }
            set { Data.Subject = value?.Data; }
        }
        
		//$<BaseProperty>
		//BigHash
		//$</BaseProperty>
        public System.Guid BigHash 
        {
            get { return Data.BigHash; }
            set { Data.BigHash = value; }
        }

        //$<BaseProperty>
		//Hash
		//$</BaseProperty>
        public System.Int32 Hash 
        {
            get { return Data.Hash; }
            set { Data.Hash = value; }
        }

        /// <summary>
        /// All three CanChange flags are constant true, so every flag of a catalog right is
        /// reported as editable.
        /// </summary>
        public System.Boolean CanChangeCreatingDeleting => true;

        public System.Boolean CanChangeRead => true;

        public System.Boolean CanChangeReadWrite => true;

        //$<BaseProperty>
		//CreatingDeleting
		//$</BaseProperty>
        public System.Boolean CreatingDeleting 
        {
            get { return Data.CreatingDeleting; }
            set 
			{ 
				var oldValue = this.CreatingDeleting;
				// The before-hook may change the children and returns the value to store. For
				// example, turning CreatingDeleting from true to false first sets CreatingDeleting
				// = false on every child right, then stores false.
				Data.CreatingDeleting = BeforeSetValueCreatingDeleting(oldValue, value); 
				var newValue = this.CreatingDeleting;
            	if(oldValue == newValue) return;
				AfterValueChangedCreatingDeletingInner(); 
			}
        }

        //$<BaseProperty>
		//Read
		//$</BaseProperty>
        public System.Boolean Read 
        {
            get { return Data.Read; }
            set 
			{ 
				var oldValue = this.Read;
				Data.Read = BeforeSetValueRead(oldValue, value); 
				var newValue = this.Read;
            	if(oldValue == newValue) return;
				AfterValueChangedReadInner(); 
			}
        }

        //$<BaseProperty>
		//ReadWrite
		//$</BaseProperty>
        public System.Boolean ReadWrite 
        {
            get { return Data.ReadWrite; }
            set 
			{ 
				var oldValue = this.ReadWrite;
				Data.ReadWrite = BeforeSetValueReadWrite(oldValue, value); 
				var newValue = this.ReadWrite;
            	if(oldValue == newValue) return;
				AfterValueChangedReadWriteInner(); 
			}
        }

        //$<BaseProperty>
		//Security
		//$</BaseProperty>
        public IStructureSecurityStorable SecurityStorable // PseudoProp
        {
            // Wrapped through the general model factory and cast. The data member is named
            // Security, which is why its change event is raised as SecurityStorable below.
            get { return (IStructureSecurityStorable)_registry.ModelObjectsFactory.Create((ICoreObject)Data.Security); }
            set { Data.Security = value?.Data; }
        }

        //$<CollectionProperty>
		//Rights
		//$</CollectionProperty>
        public IList<IStructureRightStorable> ChildrenRights => _structureRightStorableBehavior.GetChildrenRights();
	
        // //$DirectSetterInClass
        // public void IncreaseReference() should stay commented. It is decoration method.
        // //$DeleteMethodDeclaration
        public void Delete()
        {
            // Only the data object is deleted here; child rights of the subject are removed
            // separately by DeleteAllChildRights.
            Data.PrivateDelete();
        }

        // //$DirectSetterInClass
        // public void DecreaseReference() should stay commented. It is decoration method.

		//$AdditionalCode

		#region AdditionalCode
        
        /// <summary>
        /// Сбросить кэшированные уникальные значение для правил и вложенных правил
        /// </summary>
        public void ResetUniqueColumnsHash()
        {
            _structureRightStorableBehavior.ResetUniqueColumnsHash();
        }

        public IStructureRightStorable GetParentRight()
        {
            return _structureRightStorableBehavior.GetParentRight();
        }

        /// <returns>Возвращает <c>right</c> модели защиты для объекта, который имеет ссылку на объект структуры данных</returns>
        public IReferenceRight GetReferenceRight(IReferenceSecurity referenceSecurity)
        {
            return _structureRightStorableBehavior.GetReferenceRight(referenceSecurity);
        }

        // Удаление правил защиты субъекта у всех вложенных правил.
        public void DeleteAllChildRights()
        {
            foreach (var childRight in ChildrenRights)
            {
                // For each child right, its own storable security removes the right held by this
                // right's subject.
                childRight.SecurityStorable.RemoveRight(Subject);
            }
        }

        public void CompleteCreate()
        {
            // Registers this newly created right with the structure security reached through its
            // storable security, so SecurityStorable must already be set.
            SecurityStorable.StructureSecurity.AddedRight(this);
        }

        private bool BeforeSetValueCreatingDeleting(bool oldValue, bool value)
        {
            // The three before-hooks differ only in which flag they clear on the child rights.
            return BeforeSetValueInner(oldValue, value,
                right => right.CreatingDeleting = false);
        }

        private bool BeforeSetValueRead(bool oldValue, bool value)
        {
            return BeforeSetValueInner(oldValue, value,
                right => right.Read = false);
        }

        private bool BeforeSetValueReadWrite(bool oldValue, bool value)
        {
            return BeforeSetValueInner(oldValue, value,
                right => right.ReadWrite = false);
        }

		#endregion

		#region SubscriptionTarget

		protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case "BigHash": OnPropertyChanged("BigHash"); break;
                case "CreatingDeleting": OnPropertyChanged("CreatingDeleting"); break;
				case "Hash": OnPropertyChanged("Hash"); break;
				case "Read": OnPropertyChanged("Read"); break;
				case "ReadWrite": OnPropertyChanged("ReadWrite"); break;
				// The data member Security is reported under the wrapper property name
				// SecurityStorable.
				case "Security": OnPropertyChanged("SecurityStorable"); break;
				case "Subject": OnPropertyChanged("Subject"); break;
            }
        }

        #endregion

		#region Private methods

        private bool BeforeSetValueInner(bool oldValue, bool value, Action<IStructureRightStorable> actionForRight)
        {
            // An unchanged value is returned as it is, and the children are left alone.
            if (oldValue == value) return value;
            // Granting a flag never touches the children; only revoking a flag spreads to them.
            if (value) return true;
            // Revoking: the same flag is cleared on each child right before false is returned to
            // be stored.
            foreach (var childrenRight in ChildrenRights)
            {
                actionForRight(childrenRight);
            }
            return false;
        }

        private void AfterValueChangedCreatingDeletingInner()
        {
            Action action = () =>
            {
                // Grant cascade: CreatingDeleting = true also grants Read and ReadWrite. Each goes
                // through its own setter, so their hooks run as nested calls.
                if (CreatingDeleting)
                {
                    if (!(Read)) Read = true;
                    if (!(ReadWrite)) ReadWrite = true;
                }
            };
            AfterValueChangedInner(action);
        }

        private void AfterValueChangedReadInner()
        {
            Action action = () =>
            {
                // Revoke cascade: losing Read also removes ReadWrite and CreatingDeleting.
                if (!(Read))
                {
                    if (ReadWrite) ReadWrite = false;
                    if (CreatingDeleting) CreatingDeleting = false;
                }
            };
            AfterValueChangedInner(action);
        }

        private void AfterValueChangedReadWriteInner()
        {
            Action action = () =>
            {
                // ReadWrite needs Read, and CreatingDeleting needs ReadWrite. So granting
                // ReadWrite pulls Read up, and revoking it pulls CreatingDeleting down.
                if (ReadWrite)
                {
                    if (!(Read)) Read = true;
                }
                else
                {
                    if (CreatingDeleting) CreatingDeleting = false;
                }
            };
            AfterValueChangedInner(action);
        }

        private void AfterValueChangedInner(Action otherRightsUpdatingAction)
        {
            // Saves the previous flag, so a nested call, which finds it already true, leaves it
            // set for the outermost call to clear.
            var notificationsAreDisabledBackup = _notificationsAreDisabled;
            try
            {
                _notificationsAreDisabled = true;
                otherRightsUpdatingAction();
            }
            finally
            {
                // Only the outermost call resets the flag, and it does so even when the action
                // throws.
                if (!notificationsAreDisabledBackup) _notificationsAreDisabled = false;
            }
            
            // Nested calls return here. For example, setting CreatingDeleting to true while Read
            // and ReadWrite are false runs the Read and ReadWrite setters as nested calls. Neither
            // of them notifies, and only the outer call reports the change once.
            if(_notificationsAreDisabled) return;
            // Both steps use null-conditional access, so a right without a security or structure
            // security changes its flags without any notification.
            SecurityStorable?.StructureSecurity?.ChangedRight(this);
        }
        #endregion
    }
}
