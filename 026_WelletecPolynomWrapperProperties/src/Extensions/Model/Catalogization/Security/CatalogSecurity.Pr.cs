/*
 * Adapts the shared structure security for catalogs. The constructor passes the fixed name
 * "CatalogSecurity" to the base, and the override supplies catalog-specific runtime rights. Each
 * runtime right is created by the catalogization package registry, with this security as its
 * owner.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /*&
		<AConceptNamespace>Welletec.Polynom.Properties.Catalogization</AConceptNamespace>
		<AConceptTitle>Catalogization</AConceptTitle>
		<AConceptAssembly>CatalogizationAm.ForWrapper.ModelImplementation</AConceptAssembly>
		<AConceptOuterClass>CatalogizationAmForWrapperExtensionsModelCatalogization</AConceptOuterClass>
		<AConceptCoreObjectInterface>ICatalogSecurity</AConceptCoreObjectInterface>
		<AConceptFullCoreObjectInterface>Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ICatalogSecurity</AConceptFullCoreObjectInterface>
		<AConceptSConceptCode>CatalogSecurity</AConceptSConceptCode>
		<AConceptProjectId>78875f48-62c4-47e5-82bc-29cdc77f501b</AConceptProjectId>
		<AConceptCodeFileName>CatalogSecurity.cs</AConceptCodeFileName>
		<AConceptScriptLanguage>Pr</AConceptScriptLanguage>
		<ConceptUid>9c42e253-31ba-4cc5-bdf6-c5e006c502f0</ConceptUid>
    	<Guid9>0a43a444-507d-4e45-98a6-c4feedf81553</Guid9>
		<Guid6>b83e2b0a-9512-4a27-98f6-9738ad9e3446</Guid6>
		<Guid3>4f59313f-bc0c-444c-8596-25273312efcd</Guid3>
		<AConceptInnerMemberName>CatalogSecurity</AConceptInnerMemberName>
    	<AConceptCoreObjectNamespace>Welletec.Polynom.Engine.CatalogizationAm.ForWrapper.RuntimeModel.Security</AConceptCoreObjectNamespace>
    	<ImplementsSecurableConcept>false</ImplementsSecurableConcept>
		<AConceptTaskCode>CPCAMW-14660</AConceptTaskCode>
    &*/

    public class CatalogSecurity : StructureSecurity, ICatalogSecurity
    {
        /// <summary>
        /// The registry, access-control manager and subscriptions manager are passed through
        /// unchanged; this class keeps no state of its own.
        /// </summary>
        public CatalogSecurity(IPropertiesModelRegistry registry, IAccessControlManager accessControlManager, ISubscriptionsManager subscriptionsManager) : 
            base(registry, accessControlManager, subscriptionsManager, "CatalogSecurity")
        {
            
        }

        /// <summary>
        /// Factory hook for the base class: the created right receives both this security and the
        /// stored right it stands for.
        /// </summary>
        protected override IStructureRight CreateStructureRight(IStructureRightStorable storableRight)
        {
            return Registry.CatalogizationPackageRegistry.CreateCatalogRight(this, storableRight);
        }
    }
}
