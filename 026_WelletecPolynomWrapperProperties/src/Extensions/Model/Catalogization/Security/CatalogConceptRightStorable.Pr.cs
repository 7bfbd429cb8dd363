/*
 * Wraps a stored per-concept right record, exposing its subject role, its owning concept security,
 * two hash values and the Read and ReadWrite flags as model properties. Scalar values are read and
 * written directly on the Data object. Reference properties are wrapped by factories reached
 * through the registry when read, and reduced to their Data when assigned. Changing either flag
 * notifies the owning concept security through ChangedRight, but only when the stored value
 * actually changes. Change events for the data members are passed on as property-change
 * notifications under the same names.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /*&
		<AConceptNamespace>Welletec.Polynom.Properties.Catalogization</AConceptNamespace>
		<AConceptTitle>Catalogization</AConceptTitle>
		<AConceptAssembly>CatalogizationAm.ForWrapper.ModelImplementation</AConceptAssembly>
		<AConceptOuterClass>CatalogizationAmForWrapperExtensionsModelCatalogization</AConceptOuterClass>
		<AConceptCoreObjectInterface>ICatalogConceptRightStorableData</AConceptCoreObjectInterface>
		<AConceptFullCoreObjectInterface>Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ICatalogConceptRightStorableData</AConceptFullCoreObjectInterface>
		<AConceptSConceptCode>CatalogConceptRightStorable</AConceptSConceptCode>
		<AConceptProjectId>78875f48-62c4-47e5-82bc-29cdc77f501b</AConceptProjectId>
		<AConceptCodeFileName>CatalogConceptRightStorable.cs</AConceptCodeFileName>
		<AConceptScriptLanguage>Pr</AConceptScriptLanguage>
		<ConceptUid>9c42e253-31ba-4cc5-bdf6-c5e006c502f0</ConceptUid>
    	<Guid9>0a43a444-507d-4e45-98a6-c4feedf81553</Guid9>
		<Guid6>b83e2b0a-9512-4a27-98f6-9738ad9e3446</Guid6>
		<Guid3>4f59313f-bc0c-444c-8596-25273312efcd</Guid3>
		<AConceptInnerMemberName>CatalogConceptRightStorable</AConceptInnerMemberName>
    	<AConceptCoreObjectNamespace>Welletec.Polynom.Engine.CatalogizationAm.ForWrapper.RuntimeModel.Security</AConceptCoreObjectNamespace>
    	<ImplementsSecurableConcept>true</ImplementsSecurableConcept>
    	<IsStructureConceptRight>true</IsStructureConceptRight>
		<AConceptTaskCode>CPCAMW-14658</AConceptTaskCode>
    &*/

    public class CatalogConceptRightStorable : ModelObject, ICatalogConceptRightStorable, IStructureConceptRightStorable
    {
        private readonly IPropertiesModelRegistry _registry;

        public CatalogConceptRightStorable(
            ICatalogConceptRightStorableData data,
            IPropertiesModelRegistry registry,
            Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, (IModelRegistry)registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Hides the base Data with the typed data interface that the constructor requires, so
        /// members below can reach right-specific fields without casting.
        /// </summary>
        public ICatalogConceptRightStorableData Data => (ICatalogConceptRightStorableData)base.Data;

		//$PropertyDefinition
		//$ReferenceDefinition

        //$<BaseProperty>
		//Subject
		//$</BaseProperty>
        public Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole Subject // PseudoProp
        {
            // Each get asks the security registry's factory to wrap the stored role data; this
            // object keeps no wrapper of its own.
            get { return _registry.SecurityModelRegistry.ModelObjectsFactory.CreateRole(Data.Subject); }
            // Assigning null stores null; otherwise only the role's Data object is kept, not the
            // wrapper.
            set { Data.Subject = value?.Data; }
        }

        //$<BaseProperty>
        //Security
        //$</BaseProperty>
        public IStructureConceptSecurity Security // PseudoProp
        {
            // The concept security is wrapped by the catalogization package factory; the flag
            // setters below call ChangedRight on this wrapper.
            get { return _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateConceptSecurity(Data.Security); }
            set { Data.Security = value?.Data; }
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

        //$<BaseProperty>
		//Read
		//$</BaseProperty>
        public System.Boolean Read 
        {
            get { return Data.Read; }
            set 
			{ 
				// The value is read back after the write, so the comparison uses what the data
				// layer actually stored rather than what was requested. For example, writing true
				// over true returns before any notification.
				var oldValue = this.Read;
				Data.Read = value; 
				var newValue = this.Read;
            	if(oldValue == newValue) return;
				AfterSetValueRead(); 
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
				Data.ReadWrite = value; 
				var newValue = this.ReadWrite;
            	if(oldValue == newValue) return;
                // Does the same as Read's AfterSetValueRead, but inline. Both dereference
                // Security, so a right with no security set cannot change a flag without failing
                // here.
                this.Security.ChangedRight(this); 
			}
        }

        // //$DirectSetterInClass
        // public void IncreaseReference() should stay commented. It is decoration method.
        // //$DeleteMethodDeclaration
        public void Delete()
        {
			// Deletion is left entirely to the data object; the wrapper only holds the registry
			// reference and has nothing to clear.
			Data.PrivateDelete();
        }

        // //$DirectSetterInClass
        // public void DecreaseReference() should stay commented. It is decoration method.

		//$AdditionalCode

		#region AdditionalCode
        private void AfterSetValueRead()
        {
            this.Security.ChangedRight(this);
        }

		#endregion

		#region SubscriptionTarget

		/// <summary>
		/// The base handler runs first. The switch then raises wrapper notifications for the six
		/// data members whose names match properties of this class, and ignores any other name.
		/// </summary>
		protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case "BigHash": OnPropertyChanged("BigHash"); break;
				case "Hash": OnPropertyChanged("Hash"); break;
				case "Read": OnPropertyChanged("Read"); break;
				case "ReadWrite": OnPropertyChanged("ReadWrite"); break;
				case "Security": OnPropertyChanged("Security"); break;
				case "Subject": OnPropertyChanged("Subject"); break;
            }
        }

		#endregion SubscriptionTarget
    }
}
