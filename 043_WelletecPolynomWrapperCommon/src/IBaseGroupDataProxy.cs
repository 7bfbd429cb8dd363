/*
 * Maps named roles to fixed slots 3 through 11 of one run-time interface that the factory returns
 * for a fixed GUID. Every property repeats the lookup and casts its slot to a role. A change in
 * the interface's member order silently shifts which role each name yields, or makes the cast
 * throw.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Common
{

    public static class IBaseGroupDataProxy
    {

        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("f69bc0e1-3159-6719-722f-2ecf69397093"));
        }

        public static IRunTimeRole RoleChildNodes
        {
            get
            {
                // Slots 0 to 2 are not exposed as roles here.
                return (IRunTimeRole)RunTimeInterface().AllMembers[3];
            }
        }

        public static IRunTimeRole RoleParentNode
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[4];
            }
        }

        public static IRunTimeRole RoleWhereRootNode
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[5];
            }
        }

        public static IRunTimeRole RoleAllParentNodes
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[6];
            }
        }

        public static IRunTimeRole RoleAllChildNodes
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[7];
            }
        }

        public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes
        {
            get
            {
                // This slot is 9 while the next property reads 8, so the parent-nodes data role
                // sits at the higher index and the order of these two properties does not follow
                // the member list.
                return (IRunTimeRole)RunTimeInterface().AllMembers[9];
            }
        }

        public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[8];
            }
        }

        public static IRunTimeRole RoleCatalog
        {
            get
            {
                // Slots 10 and 11 come right after the two data roles.
                return (IRunTimeRole)RunTimeInterface().AllMembers[10];
            }
        }

        public static IRunTimeRole RoleSerialNumbers
        {
            get
            {
                return (IRunTimeRole)RunTimeInterface().AllMembers[11];
            }
        }

    }
}
