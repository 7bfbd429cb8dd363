/*
 * Resolves the IReferenceData runtime interface by a fixed GUID and exposes eight of its roles,
 * from serial numbers through viewpoint catalog, as typed properties. The roles occupy positions 7
 * to 14 of the interface's AllMembers list, in the order the properties are declared. Every getter
 * calls RunTimeInterface first, so each access repeats the GUID parse and the factory lookup.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IReferenceDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("f9ba2424-f224-ce31-1774-955f23e42120"));//IReferenceData
        }

        public static IRunTimeRole RoleSerialNumbers
        {
            get
            {
                // Positions 0 to 6 of this list are not exposed here; the first role starts at 7.
                return (IRunTimeRole) RunTimeInterface().AllMembers[7];//Welletec.Polynom.Wrapper.Common.IReferenceData.SerialNumbers
            }
        }

        public static IRunTimeRole RoleReferencesManager
        {
            get
            {
                return (IRunTimeRole) RunTimeInterface().AllMembers[8];//Welletec.Polynom.Wrapper.Common.IReferenceData.ReferencesManager
            }
        }

        public static IRunTimeRole RoleCatalogs
        {
            get
            {
                return (IRunTimeRole) RunTimeInterface().AllMembers[9];//Welletec.Polynom.Wrapper.Common.IReferenceData.Catalogs
            }
        }

        public static IRunTimeRole RoleEntry
        {
            get
            {
                // Entry and ReferenceEntryItemData sit side by side at 10 and 11 of this
                // interface's own list, which is numbered apart from the lists of other
                // interfaces.
                return (IRunTimeRole) RunTimeInterface().AllMembers[10];//Welletec.Polynom.Wrapper.Common.IReferenceData.Entry
            }
        }

        public static IRunTimeRole RoleReferenceEntryItemData
        {
            get
            {
                return (IRunTimeRole) RunTimeInterface().AllMembers[11];//Welletec.Polynom.Wrapper.Common.IReferenceData.ReferenceEntryItemData
            }
        }

        public static IRunTimeRole RoleDocumentCatalog
        {
            get
            {
                return (IRunTimeRole) RunTimeInterface().AllMembers[12];//Welletec.Polynom.Wrapper.Common.IReferenceData.DocumentCatalog
            }
        }

        public static IRunTimeRole RoleSecurity
        {
            get
            {
                // Security is reached by index 13, not through the Security name constant in
                // IGroupDataProxy, which this getter does not use.
                return (IRunTimeRole) RunTimeInterface().AllMembers[13];//Welletec.Polynom.Wrapper.Common.IReferenceData.Security
            }
        }

        public static IRunTimeRole RoleViewpointCatalog
        {
            get
            {
                // A member added to the model before position 14 would shift these indices, so all
                // eight would need updating together.
                return (IRunTimeRole) RunTimeInterface().AllMembers[14];//Welletec.Polynom.Wrapper.Common.IReferenceData.ViewpointCatalog
            }
        }
    }
}
