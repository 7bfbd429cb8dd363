/*
 * Holds a fixed set of permission identifiers as read-only Guid properties, each parsed from a
 * constant string when an instance is created.
 */
using System;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Deployment
{
    /// <summary>
    /// Each instance carries only these identifiers, and since every initializer is constant, any
    /// two instances return equal values for the same property.
    /// </summary>
    public class PermissionContainer
    {
        /// <summary>
        /// The property has no setter, so the parsed value cannot change after construction.
        /// Guid.Parse runs in the initializer, once per instance, so each later read returns the
        /// stored value without parsing again.
        /// </summary>
        public Guid EditRestrictedLists { get; } = Guid.Parse("684C0237-F405-4FD9-A293-11DD8CEF0272");

        public Guid ObjectInAllRestrictedLists { get; } = Guid.Parse("5C336160-F76F-4535-9354-8BBEF1999BD8");

        public Guid EditApplicabilityId { get; } = Guid.Parse("185EE7C5-8A1F-4C83-87C8-1838EF8EFB80");

        public Guid AddLibraryComponentsId { get; } = Guid.Parse("165A0A81-48A5-4CEE-8370-E81FDCEB394B");

        public Guid UseAllTicketsCategory { get; } = Guid.Parse("4CB9B224-CFAB-4225-8616-54CFED741DED");

        public Guid VerticalAdministrationId { get; } = Guid.Parse("F45EC18B-EDA7-48C2-9053-09F8574D832F");

        public Guid VerticalEditreportsId { get; } = Guid.Parse("7F9FFB47-5657-41A8-8B3E-1F80E968FD27");

        public Guid ObjectsWithoutRestrictiveLists { get; } = Guid.Parse("A7F5CDEC-A109-401A-AECB-805176122C1E");

        public Guid CuttingModesAdministrationId { get; } = Guid.Parse("3F477DD9-84DD-4EB5-AAB9-C0C368F34AD1");

        public Guid WeldingAdministrationId { get; } = Guid.Parse("B1C6B1CF-52BF-4764-895D-88F04F394B7E");

        public Guid ModnormAdministrationId { get; } = Guid.Parse("900FF95C-FBD7-44AA-BEEE-65DD3194B7D2");

        public Guid WorknormAdministrationId { get; } = Guid.Parse("E18C9857-C810-4080-A478-C7D201B566A3");

        public Guid UseConstructorComponentsTab { get; } = Guid.Parse("0C9A79CA-6D26-49F0-9A30-B03666A096A8");

        /// <summary>
        /// Uppercase hex parses to the same Guid as its lowercase spelling, so comparisons against
        /// this value do not depend on letter case.
        /// </summary>
        public Guid UseAllTypesizesTabId { get; } = Guid.Parse("8AA3195F-0230-48ED-B2CA-AF53F53D1FE1");
    }
}
