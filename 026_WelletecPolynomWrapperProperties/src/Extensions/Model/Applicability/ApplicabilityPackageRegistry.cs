using Polynom.Values;
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability
{
    /// <summary>
    /// Registry of the applicability package. The applicability property is an enum whose items
    /// (deployed by PropertiesModelDeployer) stand for the ApplicabilityKind values.
    /// </summary>
    public class ApplicabilityPackageRegistry : ModelRegistry, IApplicabilityPackageRegistry
    {
        private IPropertiesModelRegistry _propertiesModelRegistry;

        public ApplicabilityPackageRegistry(ICoreObjectManager objectManager, IApplicabilityPackageFactory modelObjectsFactory)
            : base((IModelObjectsFactory)modelObjectsFactory, objectManager)
        {
            ModelObjectsFactory = modelObjectsFactory;
        }

        public IApplicabilityPackageFactory ModelObjectsFactory { get; }

        public void Init(IPropertiesModelRegistry propertiesModelRegistry)
        {
            _propertiesModelRegistry = propertiesModelRegistry;
        }

        /// <summary>
        /// An empty value or an unknown item reads as Forbidden, the default of the applicability concept.
        /// </summary>
        public ApplicabilityKind GetApplicabilityKind(IPropertyValue propertyValue)
        {
            string item = (propertyValue as IEnumValue)?.Item?.Value;
            if (item == DefinitionContainer.AllowedApplicabilityStr)
                return ApplicabilityKind.Allowed;
            if (item == DefinitionContainer.PartiallyAllowedApplicabilityStr)
                return ApplicabilityKind.PartiallyAllowed;
            return ApplicabilityKind.Forbidden;
        }

        public EnumPropertyValueProxy GetEnumPropertyValueProxy(ApplicabilityKind applicabilityKind)
        {
            string item = applicabilityKind switch
            {
                ApplicabilityKind.Allowed => DefinitionContainer.AllowedApplicabilityStr,
                ApplicabilityKind.PartiallyAllowed => DefinitionContainer.PartiallyAllowedApplicabilityStr,
                _ => DefinitionContainer.ForbiddenApplicabilityStr
            };
            return new EnumPropertyValueProxy(new EnumItem(item), _propertiesModelRegistry.CommonModelRegistry);
        }

        /// <summary>
        /// The current user's option; without a current user nothing is filtered.
        /// </summary>
        public bool IsViewApplicableOnly()
            => _propertiesModelRegistry.SecurityModelRegistry.SecurityManager?.CurrentUser?.Options?.ViewApplicableOnly ?? false;

        /// <summary>
        /// With the applicable-only view on, objects marked Forbidden are left out; objects without
        /// applicability always pass.
        /// </summary>
        public bool IsSuitableByApplicability(IModelObject coreObject, bool viewApplicableOnly)
            => !viewApplicableOnly || coreObject is not IApplicableApiObject applicable
               || applicable.Applicability != ApplicabilityKind.Forbidden;
    }
}
