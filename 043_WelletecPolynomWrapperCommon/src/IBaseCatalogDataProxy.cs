/*
 * Exposes three roles of one run-time interface, found by a fixed GUID, by their positions 2 to 4
 * in its member list. Each property fetches the interface again, so reads follow whatever the
 * factory returns at that moment.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Common
{

    public static class IBaseCatalogDataProxy
    {

        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("37865afe-708d-5be3-4afb-33a3ad8b6c15"));
        }

        public static IRunTimeRole RoleRootNodes
        {
            get
            {
                // Members 0 and 1 are not exposed here, and the cast throws if the slot holds
                // something other than a role.
                return (IRunTimeRole)RunTimeInterface().AllMembers[2];
            }
        }

        public static IRunTimeRole RoleAllCatalogNodes
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[3];
            }
        }

        public static IRunTimeRole RoleSerialNumbers
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[4];
            }
        }

    }
}
