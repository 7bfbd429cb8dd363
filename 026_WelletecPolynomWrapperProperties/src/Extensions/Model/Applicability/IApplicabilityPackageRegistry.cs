/*
 * Declares the applicability registry: it maps a property value to an ApplicabilityKind, maps a
 * kind to an enum value proxy, and filters model objects by applicability.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability {
    public interface IApplicabilityPackageRegistry : Wrapper.Common.Extensions.Model.IModelRegistry {
        IApplicabilityPackageFactory ModelObjectsFactory { get; }
        ApplicabilityKind GetApplicabilityKind(Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue propertyValue);
        Wrapper.Common.Extensions.Model.MetaInformation.EnumPropertyValueProxy GetEnumPropertyValueProxy(ApplicabilityKind applicabilityKind);
        bool IsViewApplicableOnly();
        /// <summary>
        /// The flag is passed in rather than read here; IsViewApplicableOnly returns a bool that
        /// fits this parameter.
        /// </summary>
        bool IsSuitableByApplicability(Wrapper.Common.Extensions.Model.IModelObject coreObject, bool viewApplicableOnly);
    }

}
