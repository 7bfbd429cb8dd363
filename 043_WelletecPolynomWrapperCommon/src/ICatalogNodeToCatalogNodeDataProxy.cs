/*
 * Gives the two roles of one run-time interface, found by a fixed GUID: child nodes at slot 0 and
 * parent nodes at slot 1.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Common
{

    public static class ICatalogNodeToCatalogNodeDataProxy
    {

        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("14d38806-83bd-dca9-3316-3b52ec7d11ab"));
        }

        public static IRunTimeRole RoleAllChildNodes
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[0];
            }
        }

        public static IRunTimeRole RoleAllParentNodes
        {
            get
            {
                // As with slot 0, the interface is looked up again on each read, and the cast
                // throws if this slot holds no role.
                return (IRunTimeRole)RunTimeInterface().AllMembers[1];
            }
        }

    }
}
